/*
 * Exposes a level-lock block's buy button and its two code-localized texts so other views can fill
 * them in; the getters only return references set in the inspector.
 */
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.UI;
using UnityUi.Localization;

namespace MyBear.UI.View
{
    public class LevelBlockView : MonoBehaviour 
    {
        [SerializeField] private Button _button;
        [SerializeField] private UiTextCodeLocalizer _requireLevelText;
        [SerializeField] private UiTextCodeLocalizer _buyText;
        

        public Button BuyButton
        {
            get { return _button; }
        }

        public UiTextCodeLocalizer RequireLevelText
        {
            get { return _requireLevelText; }
        }

        public UiTextCodeLocalizer BuyText
        {
            get { return _buyText; }
        }
    }
}
