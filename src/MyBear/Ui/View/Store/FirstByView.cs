/*
 * Holds one CountText label, which OfferView references as FirstByView.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MyBear.UI.View.Store
{
    public class FirstByView : MonoBehaviour
    {
        public Text CountText;
    }
}
