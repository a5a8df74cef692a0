/*
 * Exposes the inspector references of a not-enough-currency prompt through read-only properties:
 * the localized message, the text for the hard currency needed, and the buy button. It also
 * receives a BaseStoreController by injection.
 */
using MyBear.Storer;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.UI;
using UnityUi.Localization;

namespace MyBear.UI.View.Currency
{
    public class SoftByHardView : SceneObject
    {
        [SerializeField]
        private UiTextCodeLocalizer _textNotEnough;
        
        [SerializeField]
        private Text _needHard;
        
        [SerializeField]
        private Button _button;

        [Dependency]
        public BaseStoreController BaseStoreController { get; set; }

        public UiTextCodeLocalizer NotEnough
        {
            get { return _textNotEnough; }
        }
        
        public Text NeedHard
        {
            get { return _needHard; }
        }

        public Button BuyHard
        {
            get { return _button; }
        }
    }
}
