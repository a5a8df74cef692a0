/*
 * Fills an upgrade popup for the environment the player is in now and lets them jump to another
 * environment's upgrade window. Start builds two lookup tables keyed by environment. One holds a
 * sprite and localization key, the other the upgrade window prefab. SetupUpgradeView then shows
 * the current environment as the main target and places the other three in the side slots.
 * Clicking a side slot runs ShowGradeAction, which switches the environment state, hides this
 * popup and opens that environment's upgrade window through UiController.
 */
using System.Collections.Generic;
using System.Linq;
using MyBear.Enums;
using MyBear.LocalizationHelpers;
using MyBear.UI;
using MyBear.UI.View;
using MyBear.UI.View.NewItems;
using MyBear.Ui;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.UI;

namespace MyBear.Controllers.Ui
{
    public class UpgradePopupController : SceneObject, ILocalized
    {
        #region Fields

        [SerializeField] private EnviromentPopupView _view;
        [SerializeField] private Image _mainTargetImage;
        [SerializeField] private List<Image> _targetImages;
        [SerializeField] private List<Button> _targeButtons;
        [SerializeField] private NewItemsCategoryView[] _newItemsViews;
        [SerializeField] private Sprite _playRoom;
        [SerializeField] private Sprite _kitchen;
        [SerializeField] private Sprite _bathroom;
        [SerializeField] private Sprite _bedroom;

        /// <summary>
        /// Holds a sprite and localization key per environment; setup removes the current
        /// environment's entry, so afterwards only the other targets remain.
        /// </summary>
        private Dictionary<EnviromentEnum, UpgradePopupItem> _keys;
        private NavigationButton _upgradeButton;

        #endregion

        [Dependency]
        public EnvironmentStateController EnvironmentStateController { get; set; }

        [Dependency]
        public PrefabProviderProxy PrefabProviderProxy { get; set; }
        
        [Dependency]
        public UiController UiController { get; set; }

        void Start()
        {
            // The Text values are localization keys, resolved through Localize before display.
            _keys = new Dictionary<EnviromentEnum, UpgradePopupItem>()
            {
                {EnviromentEnum.Playroom, new UpgradePopupItem() {Text   = "TX0069", Sprite = _playRoom}},
                {EnviromentEnum.Bathroom, new UpgradePopupItem() {Text = "TX0071", Sprite = _bathroom}},
                {EnviromentEnum.Kitchen, new UpgradePopupItem() {Text = "TX0070", Sprite  = _kitchen}},
                {EnviromentEnum.Bedroom, new UpgradePopupItem() {Text = "TX0072", Sprite  = _bedroom}}
            };


            // Needs PrefabProviderProxy to be injected before Start runs.
            _keysWindow.Add(EnviromentEnum.Playroom, PrefabProviderProxy.PrefabProvider.PlayRoomUpgradeUi);
            _keysWindow.Add(EnviromentEnum.Bathroom, PrefabProviderProxy.PrefabProvider.BathroomUpgradeUi);
            _keysWindow.Add(EnviromentEnum.Kitchen, PrefabProviderProxy.PrefabProvider.KitchenUpgradeUi);
            _keysWindow.Add(EnviromentEnum.Bedroom, PrefabProviderProxy.PrefabProvider.BedroomUpgradeUi);

            // Replaces the serialized _view with the EnviromentPopupView on this same object.
            _view = GetComponent<EnviromentPopupView>();
            _upgradeButton = _view.UpgradeButton.GetComponent<NavigationButton>();

            // Must run after both tables are filled, since it reads them and removes from _keys.
            SetupUpgradeView();
        }

        private void SetupUpgradeView()
        {
            // CurrentState must be one of the four keys, otherwise the dictionary lookups below
            // throw.
            var currentState = EnvironmentStateController.CurrentState;

            _mainTargetImage.sprite = _keys[currentState].Sprite;
            _view.Text.text = Localize(_keys[EnvironmentStateController.CurrentState].Text);
            
            // Three entries are left, mapped to indices 0 to 2 of the side images and buttons and
            // to indices 1 to 3 of _newItemsViews, whose slot 0 belongs to the current
            // environment.
            _keys.Remove(currentState);
            
            _newItemsViews[0].SetCategoryByEnvironment(currentState);
            
            for (int i = 0; i < _keys.Count; i++)
            {
                var elements = _keys.ToList();
                // This variable is declared inside the loop, so each click handler captures its
                // own entry instead of the shared loop counter.
                var keyValuePair = elements[i];
                
                _targetImages[i].sprite = keyValuePair.Value.Sprite;
                _targeButtons[i].onClick.AddListener(() =>
                {
                    ShowGradeAction(keyValuePair.Key);
                });
                
                _newItemsViews[i + 1].SetCategoryByEnvironment(keyValuePair.Key);
            }
            
            // The upgrade button opens the current environment's own upgrade window.
            _upgradeButton.Window = _keysWindow[currentState].GetComponent<Window>();
        }

        /// <summary>
        /// Switches the state first, then hides this popup and opens the target's window;
        /// ChangeStateToEmpty false keeps that window out of UiController's empty-state tracking.
        /// </summary>
        public void ShowGradeAction(EnviromentEnum state)
        {
            EnvironmentStateController.ChangeState(state);
            GetComponent<StandartWindow>().Hide();
            UiController.ShowWindow(_keysWindow[state], new ShowParams() {ChangeStateToEmpty = false}, null);
        }
        
        private readonly Dictionary<EnviromentEnum, GameObject> _keysWindow = new Dictionary<EnviromentEnum, GameObject>();

        public string Localize(string key)
        {
            return UnityUi.Localization.Localization.Get(key);
        }
    }

    /// <summary>
    /// Per-environment entry: a sprite for the target image and a localization key for the caption.
    /// </summary>
    public class UpgradePopupItem
    {
        public Sprite Sprite;
        public string Text;
        public System.Action Action;
    }
}
