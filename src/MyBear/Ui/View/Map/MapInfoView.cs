/*
 * Holds the map info panel's name-edit button, its text fields and the localizer for the bonus
 * text.
 */
using MyBear.LocalizationHelpers;
using UnityEngine;
using UnityEngine.UI;
using UnityUi.Localization;

namespace MyBear.UI.View.Map
{
    public class MapInfoView : MonoBehaviour
    {
        public Button NameEditButton;
        public Text Name;
        public Text Size;
        public Text Level;
        public Text Stickers;
        public Text XpBonus;

        public UiTextCodeLocalizer BonusText;
    }
}
