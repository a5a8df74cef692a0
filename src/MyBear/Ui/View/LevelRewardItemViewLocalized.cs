/*
 * A reward row variant that adds a code-driven text localizer, exposed so callers can set its
 * text.
 */
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.UI;
using UnityUi.Localization;

namespace MyBear.UI.View
{
    public class LevelRewardItemViewLocalized : LevelRewardItemView
    {
        [SerializeField] private UiTextCodeLocalizer _textLocalizer;

        public UiTextCodeLocalizer TextLocalizer
        {
            get { return _textLocalizer; }
        }
    }
}
