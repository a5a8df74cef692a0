/*
 * Scene-bound panel that exposes the Title, Description, Hard, Soft and Time texts, an Exp
 * localizer, and the HardBuy and SoftBuy buttons, with no logic of its own.
 */
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.UI;
using UnityUi.Localization;

namespace MyBear.UI.View
{
    public class BuyUpgradePanelView : SceneObject
    {
        public Text Title;
        public Text Description;
        public Text Hard;
        public Text Soft;
        public Text Time;
        public UiTextCodeLocalizer Exp;

        public Button HardBuy;
        public Button SoftBuy;
    }
}
