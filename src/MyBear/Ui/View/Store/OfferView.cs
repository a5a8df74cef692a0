/*
 * Store offer card made of Price and Count texts, front, back and tint images, an FxRoot
 * transform, a button and a FirstByView.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MyBear.UI.View.Store
{
    public class OfferView : MonoBehaviour
    {
        public Text Price;
        public Text Count;
        public Image ImageFront;
        public Image ImageBack;
        public Image ImageTint;
        public Transform FxRoot;
        public Button Button;
        public FirstByView FirstByView;
    }
}
