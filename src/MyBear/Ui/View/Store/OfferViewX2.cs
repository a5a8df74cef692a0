/*
 * Holds an offer's bonus object and bonus text, a localized price text and a buy button.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityUi.Localization;

namespace MyBear.UI.View.Store
{
    public class OfferViewX2 : MonoBehaviour
    {
        public GameObject ObjBonus;
        public Text TextBonus;
        public UiTextCodeLocalizer TextPrice;
        public Button ButtonBuy;
    }
}
