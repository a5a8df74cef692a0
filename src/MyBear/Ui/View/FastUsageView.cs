/*
 * Holds UI references: an item image, two currency images, a button, and a count label exposed as
 * read-only.
 */
namespace MyBear.UI.View {
    using UnityDI.SceneObjectBinding;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    public class FastUsageView : MonoBehaviour {
        [SerializeField] private Text _countText;
        public Image ItemImage, CurrencyHard, CurrencySoft;
        public Button Button;

        public Text CountText {
            get {
                return _countText;
            }
        }
    }
}
