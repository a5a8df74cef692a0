/*
 * Exposes the MarketController on this GameObject, which RequireComponent makes Unity add, as a
 * bindable scene object.
 */
using DRARITEC.Market;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace MyBear
{
    [RequireComponent(typeof(MarketController))]
    public class MarketControllerProvider : SceneObject
    {
        public MarketController MarketController { get { return GetComponent<MarketController>(); } }
    }
}
