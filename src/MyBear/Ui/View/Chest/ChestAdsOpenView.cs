/*
 * Exposes one inspector-assigned Button as a read-only property.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MyBear.UI.View.Chest
{
    public class ChestAdsOpenView : MonoBehaviour
    {
        [SerializeField]
        private Button _button;
        
        public Button Button { get { return _button; } }
    }
}
