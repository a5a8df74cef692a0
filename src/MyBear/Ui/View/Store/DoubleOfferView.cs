/*
 * Extends OfferView with a second image, an extra text and a discount label.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MyBear.UI.View.Store
{
    public class DoubleOfferView : OfferView
    {
        public Image SecondImage;
        public Text Text;
        public Text Discount;
    }
}
