/*
 * Holds inspector references for a currency purchase: a buy button, localized text, and soft and
 * hard currency objects.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityUi.Localization;

namespace MyBear.UI.View.Chest
{
    public class ChestCurencyOpenView : MonoBehaviour
    {
        public Button BuyButton;
        public UiTextCodeLocalizer Loc;
        
        public GameObject Soft;
        public GameObject Hard;
    }
}
