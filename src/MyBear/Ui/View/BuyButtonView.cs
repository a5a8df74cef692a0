/*
 * Holds a buy button, the CurrencyHard and CurrencySoft objects, a Loc localizer and a LocFree
 * object, with no logic of its own.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityUi.Localization;

namespace MyBear.UI.View
{
    public class BuyButtonView : MonoBehaviour
    {
        public Button Button;

        public GameObject CurrencyHard;
        public GameObject CurrencySoft;
        public UiTextCodeLocalizer Loc;
        public GameObject LocFree;
    }
}
