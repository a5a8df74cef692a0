/*
 * The upgrade window of a room: a button per item category (with its new-items badge and the mark
 * of a running timed upgrade), the selected item's description, its on/off toggle that places it
 * in the room, the buy and upgrade buttons, its bonus, the level or album lock, and the timer of a
 * running timed upgrade with the button that finishes it for hard currency (the button stays shown, usable only
 * while an upgrade runs: the controller writes its price into it as soon as one starts, and it is emptied once the
 * item runs none). The timer marks and the price follow every state the controller reports. Browsing and buying go
 * through EnviromentUpgradeController. Kesha, the chest and the hints are hidden while the window
 * is open; on close the saved items are put back in their slots.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Config.MyBearConfig.Items.UpgardableItems;
using MyBear.Enums;
using MyBear.GameState;
using MyBear.Upgrades;
using UniRx;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.UI;

namespace MyBear.UI.View
{
    public class LocUpgradeView : SceneObject
    {
        [Serializable]
        public class CategoryView
        {
            public Categories Category;
            public Button Button;
            public GameObject TimeGradeEffect;
            public GameObject NewItems;
            public Text NewItemsText;
        }

        [SerializeField] private List<CategoryView> _categories;
        [SerializeField] private Button _buttonNext;
        [SerializeField] private Button _buttonPrevious;
        [SerializeField] private Button _buttonUpgrade;
        [SerializeField] private TimerView _timerView;
        [SerializeField] private GameObject _albumLockIcon;

        public Text DescriptionText;
        public BuyButtonView BuyButton;
        public BonusView BonusView;
        public Toggle OnOf;
        public BonusView LockButtonView;
        public Button TimeGradeButton;

        private bool _categorySelected;

        [Dependency]
        public EnviromentUpgradeController EnviromentUpgradeController { get; set; }

        [Dependency]
        public GameStateProvider GameStateProvider { get; set; }

        public override void Awake()
        {
            base.Awake();
            foreach (var categoryView in _categories)
            {
                var category = categoryView.Category;
                categoryView.Button.onClick.AddListener(() => SelectCategory(category, null, false, false));
            }

            _buttonNext.onClick.AddListener(() => SetState(EnviromentUpgradeController.SelectNext()));
            _buttonPrevious.onClick.AddListener(() => SetState(EnviromentUpgradeController.SelectPrevious()));
            BuyButton.Button.onClick.AddListener(EnviromentUpgradeController.BuyUpgrade);
            _buttonUpgrade.onClick.AddListener(EnviromentUpgradeController.BuyUpgrade);
            TimeGradeButton.onClick.AddListener(EnviromentUpgradeController.BuyTimeGrade);
            OnOf.onValueChanged.AddListener(isOn =>
            {
                if (isOn)
                {
                    EnviromentUpgradeController.SaveItemOnScene();
                }
            });
            EnviromentUpgradeController.UpdateViews += SetState;
            GameStateProvider.GameState.UpgradeParams.SubjectNewItemsChanged.Subscribe(c => SetNewItemsCounts()).AddTo(this);
            GetComponent<Window>().Close += () =>
            {
                EnviromentUpgradeController.SetRightState();
                EnviromentUpgradeController.ShowStateObjects();
            };
            EnviromentUpgradeController.HideStateObjects();
        }

        private void Start()
        {
            if (!_categorySelected)
            {
                SelectCategory(_categories.First().Category, null, false, false);
            }
        }

        private void OnDestroy()
        {
            EnviromentUpgradeController.UpdateViews -= SetState;
        }

        public void SelectCategory(Categories category, string id, bool showEffects, bool isNewWindow)
        {
            _categorySelected = true;
            SetState(EnviromentUpgradeController.InitAfterLocViewOpen(this, category, id, showEffects, isNewWindow));
            SetNewItemsCounts();
        }

        public void SetTimeGradeEffect(Categories category, bool on)
        {
            var categoryView = _categories.FirstOrDefault(c => c.Category == category);
            if (categoryView != null)
            {
                categoryView.TimeGradeEffect.SetActive(on);
            }
        }

        public void DisableBonusButon()
        {
            BonusView.gameObject.SetActive(false);
        }

        public void SetBonusButton(float exp)
        {
            BonusView.Text.text = "+" + exp;
        }

        public void DisableBlockButton()
        {
            LockButtonView.gameObject.SetActive(false);
        }

        public void SetBlockLevelButtons(int maxLevel)
        {
            LockButtonView.gameObject.SetActive(true);
            LockButtonView.Text.gameObject.SetActive(true);
            LockButtonView.Text.text = maxLevel.ToString();
            _albumLockIcon.SetActive(false);
        }

        public void SetAlbomLevelButtons()
        {
            LockButtonView.gameObject.SetActive(true);
            LockButtonView.Text.gameObject.SetActive(false);
            _albumLockIcon.SetActive(true);
        }

        private void SetState(ItemState state)
        {
            var upgrade = state.SlotType == typeof(UpgradeItem);
            var inProgress = state.State == UpgradeStateEnum.InProgress;
            OnOf.gameObject.SetActive(state.State == UpgradeStateEnum.Available);
            BuyButton.gameObject.SetActive(state.State == UpgradeStateEnum.NotAvailable && !upgrade);
            _buttonUpgrade.gameObject.SetActive(state.State == UpgradeStateEnum.NotAvailable && upgrade);
            TimeGradeButton.interactable = inProgress;
            if (!inProgress)
            {
                TimeGradeButton.GetComponentInChildren<Text>(true).text = string.Empty;
            }

            _timerView.gameObject.SetActive(inProgress);
            if (inProgress)
            {
                EnviromentUpgradeController.InitTimer(_timerView);
            }

            var timeGrade = EnviromentUpgradeController.GetLocTimeGrade();
            foreach (var categoryView in _categories)
            {
                SetTimeGradeEffect(categoryView.Category, timeGrade != null && timeGrade.Category == categoryView.Category);
            }
        }

        private void SetNewItemsCounts()
        {
            var upgradeParams = GameStateProvider.GameState.UpgradeParams;
            foreach (var categoryView in _categories)
            {
                var count = upgradeParams.GetNewItemCountByCategory(categoryView.Category);
                categoryView.NewItems.SetActive(count > 0);
                categoryView.NewItemsText.text = count.ToString();
            }
        }
    }
}
