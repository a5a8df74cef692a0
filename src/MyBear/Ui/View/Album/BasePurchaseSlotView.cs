/*
 * Abstract Unity component that only holds public references to a buy button, price and discount
 * texts, and a discount object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MyBear.UI.View.Album
{
    public abstract class BasePurchaseSlotView : MonoBehaviour
    {
        public Button ButtonBuy;
        public Text TextPrice;
        public Text TextDiscount;
        public GameObject DiscountObj;
    }
}
