/*
 * Holds one text-code localizer reference in the public field Loc.
 */
namespace MyBear.UI.View.FoodMarket {
    using UnityDI.SceneObjectBinding;
    using UnityEngine;
    using UnityEngine.UI;
    using UnityUi.Localization;

    public class FoodMarketLockedPanel : MonoBehaviour {
        public UiTextCodeLocalizer Loc;
    }
}
