/*
 * Holds an offer's localized price text along with separate buy and accept buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityUi.Localization;

namespace MyBear.UI.View.Store
{
    public class OfferViewStandard : MonoBehaviour
    {
        public UiTextCodeLocalizer TextPrice;
        public Button ButtonBuy;
        public Button ButtonAccept;
    }
}
