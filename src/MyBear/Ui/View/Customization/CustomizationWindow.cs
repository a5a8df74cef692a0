/*
 * Runs the clothing customization screen. A category button loads a list of items from the config,
 * and the arrow buttons move an index through that list. Each selection refreshes the item's name,
 * bonus and lock state, shows the matching buttons, and previews the item on the character. The
 * selection state is shared across methods in _selectedItems, _selectedItemIndex and
 * _selectedItem, and SelectCategory must fill the list before SelectItem or the arrows read it.
 * Store purchases and the free button both end in SetItemAvailable, which records ownership, adds
 * the experience bonus and wears the item. The in-app bundle path instead recomputes the lock
 * state.
 */
namespace MyBear.UI.View.Customization
{
    using MyBear.Album;
    using global::Animation.Character;
    using Character;
    using Character.Customization;
    using Config.Album;
    using Config.Purchases;
    using MyBear.Currency;
    using DRARITEC.Audio;
    using MyBear.Enums;
    using GameState;
    using Inap;
    using LocalizationHelpers;
    using MyBear.Ads;
    using MyBear.Stat;
    using MyBear.Storer;
    using MyBear.Ui;
    using Purchases;
    using MyBear.Store;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using UnityDI;
    using UnityDI.SceneObjectBinding;
    using UnityEngine;
    using UnityEngine.UI;
    using UnityUi.Localization;

    public class CustomizationWindow : SceneObject, ILocalized, ISoundPlayer
    {
        #region Variables
        [SerializeField]
        private CategoryButton[] _categoryButtons;
        [SerializeField]
        private GameObject _controlPanel;
        [SerializeField]
        private Button _buttonRight;
        [SerializeField]
        private Button _buttonLeft;

        [Space]
        [SerializeField]
        private global::Controllers.Ui.ToggleWithClick _toggleWear;
        [SerializeField]
        private Button _buttonBuy;
        [SerializeField]
        private Button _buttonBonus;
        [SerializeField]
        private Button _buttonLevelBlocked;
        [SerializeField]
        private Button _buttonStickersBlocked;
        [SerializeField]
        private Button _buttonPurchseBlocked;
        /// <summary>
        /// One sticker button per age: SetBlock shows only the element at index Age - 1.
        /// </summary>
        [SerializeField]
        private Button[] _buttonsStickers;
        [SerializeField]
        private Button _buttonFree;
        [SerializeField]
        private Button _buttonPurchase;

        [Space]
        [SerializeField]
        private Text _textItemName;
        [SerializeField]
        private Text _textExperienceBonus;
        [SerializeField]
        private UiTextCodeLocalizer _textBuy;
        [SerializeField]
        private UiTextCodeLocalizer _textBlockLevel;

        [Space]
        [SerializeField]
        private GameObject _iconBuyHard;
        [SerializeField]
        private GameObject _iconBuySoft;
        
        [Space]
        [SerializeField]
        private GameObject _prefabBonusWindow;
        [SerializeField]
        private GameObject _prefabBlockStickerPopup;
        [SerializeField]
        private GameObject _prefabBlockLevelPopup;

        private CustomizationItemsConfig _config;
        /// <summary>
        /// Animator parameter raised by SetFitting; the StateFitting state's exit handler clears
        /// _fitting through OnLeaveFitting.
        /// </summary>
        private const string TriggerFitting = "Fitting";
        private const string StateFitting = "Body_anim.fitting";
        /// <summary>
        /// When set before Start, CheckStartItem opens this item's category and selects it.
        /// </summary>
        [HideInInspector]
        public Item StartItem;

        /// <summary>
        /// Index into _selectedItems; the arrow handlers wrap it at both ends, and SelectCategory
        /// resets it to 0.
        /// </summary>
        private int _selectedItemIndex;
        private Item _selectedItem;
        private Item[] _selectedItems;
        private CategoryButton _selectedCategoryButton;
        /// <summary>
        /// Mirrors the wear toggle: set from saved clothes by SetButtonWear and flipped by
        /// SetSelectedItemAsWorn.
        /// </summary>
        private bool _isSelectedItemWorn;
        /// <summary>
        /// Guards SetFitting so the fitting trigger and sound fire once, until the animator leaves
        /// the fitting state.
        /// </summary>
        private bool _fitting;

        private CharacterAnimationController _character;
        #endregion

        #region DependencyInjection
        [Dependency]
        public CustomizationItemSelector CharacterItemSelector { get; set; }
        [Dependency]
        public ConfigProviderProxy ConfigProviderProxy { get; set; }
        [Dependency]
        public EnvironmentStateController EnvironmentStateController { get; set; }
        [Dependency]
        public GameStateProvider GameStateProvider { get; set; }
        [Dependency]
        public UiController UiController { get; set; }
        [Dependency]
        public CurrencyStock CurrencyStock { get; set; }
        [Dependency]
        public BaseStoreController StoreController { get; set; }
        [Dependency]
        public AlbumItemBlocker AlbumItemBlocker { get; set; }
        [Dependency]
        public InappController InappController { get; set; }
        [Dependency]
        public PurchaseOfferControllerStandard PurchaseOfferControllerStandard { get; set; }
        [Dependency]
        public PurchasesSucceedController PurchasesSucceedController { get; set; }
        #endregion

        #region Properties
        public ClothesParams ClothesParams => GameStateProvider.GameState.ItemsParams.ClothesParams;
        /// <summary>
        /// Requires _selectedItem to be set; true when its id is in the owned list.
        /// </summary>
        private bool IsSelectedItemAvailable => GameStateProvider.ClothesParams.AvailableItems.Any(id => id == _selectedItem.Id);

        /// <summary>
        /// Three outcomes: NonPurchasable when the item is not part of the configured in-app
        /// bundle, Available when that bundle is already bought, and Blocked otherwise.
        /// </summary>
        private ItemBlockStatus IsBlockedByPurchase
        {
            get
            {
                PurchaseCustomizationItem purchase = ConfigProviderProxy.ConfigProvider.CustomizationItemsConfig.PurchaseSettings.Purchase;
                if (!purchase.ItemIds.Contains(_selectedItem.Id))
                {
                    return ItemBlockStatus.NonPurchasable;
                }

                if (InappController.IsPurchased(purchase.Id))
                {
                    // Reading this property has a side effect: while the bundle is owned, the
                    // restore handler runs on every read.
                    PurchasesSucceedController.OnPurchaseRestored(purchase);
                    return ItemBlockStatus.Available;
                }

                return ItemBlockStatus.Blocked;
            }
        }
        /// <summary>
        /// An item is locked only while its unlock level is strictly above the current level; at an
        /// equal level it is open.
        /// </summary>
        private bool IsBlockedByLevel => _selectedItem.LevelUnblock > GameStateProvider.CurrentLevel;

        private bool IsBlockedByStickers => AlbumItemBlocker.IsItemBlockedInAlbum(_selectedItem.Id);

        /// <summary>
        /// Looks the controller up lazily and registers the fitting leave handler on that lookup.
        /// Unity's object truthiness treats a destroyed controller as false, so the lookup and
        /// registration then repeat.
        /// </summary>
        private CharacterAnimationController Character
        {
            get
            {
                if (_character)
                {
                    return _character;
                }
                
                _character = FindObjectOfType<CharacterAnimationController>();
                _character.Handler.AddLeaveHandler(StateFitting, OnLeaveFitting);
                return _character;
            }
        }
        #endregion

        #region UnityMethods
        protected void Start()
        {
            Init();
        }
        #endregion

        #region InitializationMethods
        /// <summary>
        /// The config must load before the category buttons count new items. CheckStartItem runs
        /// last because it depends on the config and the listeners added here.
        /// </summary>
        private void Init()
        {
            _config = this.ConfigProviderProxy.ConfigProvider.CustomizationItemsConfig;
            InitCategoryButtons();
            InitButtons();
            _controlPanel.SetActive(false);
            _buttonLevelBlocked.gameObject.SetActive(false);
            _buttonPurchseBlocked.gameObject.SetActive(false);
            _buttonStickersBlocked.gameObject.SetActive(false);
            foreach (var buttonSticker in _buttonsStickers)
            {
                buttonSticker.gameObject.SetActive(false);
            }

            CheckStartItem();
        }

        #region CategoryButtons
        private void InitCategoryButtons()
        {
            foreach (var categoryButton in _categoryButtons)
            {
                // The foreach variable is fresh on each iteration, so every listener selects its
                // own button's category.
                categoryButton.GetComponent<Button>().onClick.AddListener(() => { SelectCategory(categoryButton); });

                int newItemsCount;
                // The costume button counts every multiple item flagged new; other buttons count
                // only flagged single items of their own category.
                if (categoryButton.Costumes)
                {
                    newItemsCount = _config.MultipleItems.Count(mi => ClothesParams.NewItemsContains(mi.Id));
                }
                else
                {
                    newItemsCount = _config.SingleItems.Count(si => si.Category == categoryButton.Category && ClothesParams.NewItemsContains(si.Id));
                }

                categoryButton.SetNewItemsCount(newItemsCount);
            }
        }
        #endregion

        #region Buttons
        private void InitButtons()
        {
            _toggleWear.OnClick += OnButtonWearClick;
            _buttonLeft.onClick.AddListener(() =>
            {
                // With zero or one item there is nothing to cycle, and this check also keeps the
                // right arrow from taking a modulo by zero.
                if (_selectedItems.Length <= 1)
                {
                    return;
                }

                // Wraps backwards: with 5 items, index 0 goes to 4.
                _selectedItemIndex = _selectedItemIndex == 0 ? _selectedItems.Length - 1 : _selectedItemIndex - 1;
                SelectItem();
            });
            _buttonRight.onClick.AddListener(() =>
            {
                if (_selectedItems.Length <= 1)
                {
                    return;
                }

                // Wraps forwards: with 5 items, index 4 gives (4 + 1) % 5 = 0.
                _selectedItemIndex = (_selectedItemIndex + 1) % _selectedItems.Length;
                SelectItem();
            });
            _buttonBonus.onClick.AddListener(() =>
            {
                var bonusWindow = UiController.ShowWindow<ExperienceBonusView>(_prefabBonusWindow, new ShowParams { ChangeStateToEmpty = false, HidePreviousWindows = false }, null);
                // A positive bought bonus is written into the popup and the text switches to the
                // buy key; otherwise the bought line is hidden.
                if (_selectedItem.BonusBought > 0)
                {
                    bonusWindow.TextBonusBought.GetComponent<UiTextCodeLocalizer>().Localize(_selectedItem.BonusBought.ToString(CultureInfo.InvariantCulture));
                    bonusWindow.BonusText.text = Localize(bonusWindow.BuyKey);
                }
                else
                {
                    bonusWindow.TextBonusBought.gameObject.SetActive(false);
                }
            });
            _buttonStickersBlocked.onClick.AddListener(OnButtonStickersClick);
            foreach (var buttonSticker in _buttonsStickers)
            {
                buttonSticker.onClick.AddListener(OnButtonStickersClick);
            }
            _buttonLevelBlocked.onClick.AddListener(OnButtonLevelClick);
            _buttonPurchseBlocked.onClick.AddListener(OnButtonPurchaseClick);
            _buttonPurchase.onClick.AddListener(OnButtonPurchaseClick);
            _buttonBuy.onClick.AddListener(OnButtonBuyClick);
            _buttonFree.onClick.AddListener(OnButtonFreeClick);
        }

        private void CheckStartItem()
        {
            if (StartItem == null)
            {
                return;
            }

            CategoryButton categoryButton;
            if (StartItem is MultipleItem)
            {
                // First throws if no button matches the start item's kind or category.
                categoryButton = _categoryButtons.First(b => b.Costumes);
            }
            else
            {
                categoryButton = _categoryButtons.First(b => !b.Costumes && b.Category == ((SingleItem)StartItem).Category);
            }
            
            SelectCategory(categoryButton);
            // StartItem must be one of this category's config items; otherwise IndexOf gives -1
            // and the array read in SelectItem throws.
            _selectedItemIndex = Array.IndexOf(_selectedItems, StartItem);
            SelectItem();
        }

        private void SelectCategory(CategoryButton newCategoryButton)
        {
            // Clicking the current category again does nothing, so the current index is kept.
            if (newCategoryButton == _selectedCategoryButton)
            {
                return;
            }

            _controlPanel.SetActive(true);
            if (_selectedCategoryButton != null)
            {
                _selectedCategoryButton.Deselect();
            }

            _selectedCategoryButton = newCategoryButton;
            _selectedCategoryButton.Select();
            // The costume category lists all multiple items, and others list single items of that
            // category. Both are cast to Item so one array drives navigation.
            _selectedItems = _selectedCategoryButton.Costumes
                ? _config.MultipleItems.Select(mi => (Item)mi).ToArray()
                : _config.SingleItems.Where(si => si.Category == _selectedCategoryButton.Category).Select(si => (Item)si).ToArray();

            _selectedItemIndex = 0;
            SelectItem();
        }

        /// <summary>
        /// Fitting starts even for an empty category. The locked item is still previewed on the
        /// character after SetBlock picks the buttons.
        /// </summary>
        public void SelectItem()
        {
            SetFitting();
            // An empty list returns before reading the index, so the previous _selectedItem and
            // its UI stay as they were.
            if (_selectedItems.Length == 0)
            {
                Debug.LogWarning("There are no items in selected category");
                return;
            }

            _selectedItem = _selectedItems[_selectedItemIndex];
            _textItemName.text = _selectedItem.LocalizedName;
            SetNewFlag();
            SetItemBonus();
            SetBlock();
            SelectItemOnCharacter();
        }

        /// <summary>
        /// The new flag is cleared on the first view; because the flag is removed, the category
        /// badge drops only once per item.
        /// </summary>
        private void SetNewFlag()
        {
            if (ClothesParams.NewItemsContains(_selectedItem.Id))
            {
                ClothesParams.RemoveNewItem(_selectedItem.Id);
                _selectedCategoryButton.DecrementNewItemsCount();
            }
        }

        /// <summary>
        /// Price is formatted with N0 under the current culture; for example, 1500 shows as 1,500
        /// in an English culture.
        /// </summary>
        private void SetItemPrice()
        {
            switch (_selectedItem.Type)
            {
                case CustomizationItemTypes.Free:
                    _buttonBuy.gameObject.SetActive(false);
                    _buttonFree.gameObject.SetActive(true);
                    break;
                case CustomizationItemTypes.Hard:
                    _buttonBuy.gameObject.SetActive(true);
                    _textBuy.Localize(_selectedItem.Price.ToString("N0"));
                    _iconBuyHard.SetActive(true);
                    _iconBuySoft.SetActive(false);
                    _buttonFree.gameObject.SetActive(false);
                    break;
                case CustomizationItemTypes.Soft:
                    _buttonBuy.gameObject.SetActive(true);
                    _textBuy.Localize(_selectedItem.Price.ToString("N0"));
                    _iconBuyHard.SetActive(false);
                    _iconBuySoft.SetActive(true);
                    _buttonFree.gameObject.SetActive(false);
                    break;
            }
        }

        private void SetItemBonus()
        {
            // Shows the larger of the bought and worn bonuses; for example, bought 5 and worn 10
            // gives +10.
            var bonus = _selectedItem.BonusBought >= _selectedItem.BonusWorn ? _selectedItem.BonusBought : _selectedItem.BonusWorn;
            if (bonus == 0)
            {
                _buttonBonus.gameObject.SetActive(false);
            }
            else
            {
                _buttonBonus.gameObject.SetActive(true);
                _textExperienceBonus.text = "+" + bonus;
            }

            // Owned items never show the bonus button, whatever the value above.
            if (IsSelectedItemAvailable)
            {
                _buttonBonus.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Everything is reset first, then the first matching state wins in this order: owned,
        /// in-app bundle, stickers, level, price.
        /// </summary>
        private void SetBlock()
        {
            _buttonLevelBlocked.gameObject.SetActive(false);
            _buttonPurchseBlocked.gameObject.SetActive(false);
            _buttonStickersBlocked.gameObject.SetActive(false);
            foreach (var buttonSticker in _buttonsStickers)
            {
                buttonSticker.gameObject.SetActive(false);
            }
            _buttonBuy.gameObject.SetActive(false);
            _buttonFree.gameObject.SetActive(false);
            _buttonPurchase.gameObject.SetActive(false);
            _toggleWear.gameObject.SetActive(false);

            //все предыдущие выключить

            if (IsSelectedItemAvailable)
            {
                SetItemAsAvailable();
                return;
            }

            // NonPurchasable falls through to the sticker and level checks below.
            switch (IsBlockedByPurchase)
            {
                case ItemBlockStatus.Blocked:
                    _buttonPurchseBlocked.gameObject.SetActive(true);
                    _buttonPurchase.gameObject.SetActive(true);
                    return;
                case ItemBlockStatus.Available:
                    SetItemAsAvailable();
                    return;
            }

            if (IsBlockedByStickers)
            {
                _buttonStickersBlocked.gameObject.SetActive(true);
                for (var i = 0; i < _buttonsStickers.Length; ++i)
                {
                    // For example, Age 2 shows only element 1; an age beyond the array length
                    // shows none.
                    _buttonsStickers[i].gameObject.SetActive(i + 1 == this.GameStateProvider.Age);
                }
                // Sticker-locked items get the free button, and OnButtonFreeClick sends it to the
                // album window while the block holds.
                _buttonFree.gameObject.SetActive(true);
                return;
            }

            if (IsBlockedByLevel)
            {
                _buttonLevelBlocked.gameObject.SetActive(true);
                _textBlockLevel.Localize(_selectedItem.LevelUnblock.ToString("N0"));
            }

            // Level-locked items still show a price; OnButtonBuyClick turns that click into the
            // level popup.
            SetItemPrice();
        }

        private void SetItemAsAvailable()
        {
            _toggleWear.gameObject.SetActive(true);
            SetButtonWear();
        }

        private void SetButtonWear()
        {
            ClothesParams clothesParams = ClothesParams;
            if (_selectedItem is MultipleItem)
            {
                // The item counts as worn when the saved id for its slot equals the item's id; a
                // null saved id means nothing is worn there.
                _isSelectedItemWorn = clothesParams.MultipleItemId != null && clothesParams.MultipleItemId == _selectedItem.Id;
            }
            else           
            {
                string id = clothesParams.GetSingleItemId(((SingleItem)_selectedItem).Category);
                _isSelectedItemWorn = id != null && id == _selectedItem.Id;
            }
            _toggleWear.isOn = _isSelectedItemWorn;
        }

        private void OnButtonWearClick()
        {
            PlaySound(Sound.SFX0069_Wear);
            // Toggles from the tracked state rather than the toggle's own isOn.
            SetSelectedItemAsWorn(!_isSelectedItemWorn);
        }

        private void SetSelectedItemAsWorn(bool worn)
        {
            _isSelectedItemWorn = worn;
            if (_isSelectedItemWorn)
            {
                CharacterItemSelector.SelectItem(_selectedItem);
            }
            else
            {
                CharacterItemSelector.DeselectItem(_selectedItem);
            }
        
            // Saves after every wear or unwear.
            CharacterItemSelector.SaveItems();
        }

        private void OnButtonLevelClick()
        {
            LevelBlockView view = UiController.ShowWindow<LevelBlockView>(_prefabBlockLevelPopup, new ShowParams { ChangeStateToEmpty = false, HidePreviousWindows = false }, null);
            view.RequireLevelText.Localize(_selectedItem.LevelUnblock.ToString("N0"));
            // Sums the hard-currency value of each level above the current one, up to and
            // including the unlock level. For example, current level 3 and unlock level 5 add
            // levels 4 and 5.
            int price = this.ConfigProviderProxy.LevelConfig.Levels.Where(l => l.LevelVal <= _selectedItem.LevelUnblock && l.LevelVal > GameStateProvider.CurrentLevel).Sum(l => l.LevelHardCurrencyValue);

            // The item's own price is added on top: hard as is, soft converted to hard, and free
            // adds nothing.
            switch (_selectedItem.Type)
            {
                case CustomizationItemTypes.Free:
                    break;
                case CustomizationItemTypes.Hard:
                    price += (int)_selectedItem.Price;
                    break;
                case CustomizationItemTypes.Soft:
                    price += CurrencyStock.GetHardBySoft((int)_selectedItem.Price);
                    break;
            }
            
            view.BuyText.Localize(price.ToString("N0"));
            // Each call opens a new popup, so the listener is added to that instance only.
            view.BuyButton.onClick.AddListener(() =>
            {
                view.GetComponent<Window>().Hide();
                BuyItem(new MyBear.Store.Purchase(price, Currencies.Hard), _selectedItem.StatEventOvercomeLevel);
            });
        }

        private void OnButtonPurchaseClick()
        {
            PurchaseSettingsCustomizationItem purchaseSettings = _config.PurchaseSettings;
            // OnSucceeded reruns SetBlock, so the lock state is recomputed after the purchase.
            PurchaseViewerStandard viewer = new PurchaseViewerStandard(
                purchaseSettings.ViewSettings, purchaseSettings.Purchase, InappController.GetPriceById(purchaseSettings.Purchase.Id))
            {
                OnSucceeded = SetBlock,
                OnButtonAcceptClick = () =>
                {
                    // Accept hides this window, switches to the playroom, then equips and saves
                    // each bundle item through a selector found in the scene.
                    GetComponent<Window>().Hide();
                    this.EnvironmentStateController.ChangeState(EnviromentEnum.Playroom);
                    CustomizationItemSelector itemSelector = FindObjectOfType<CustomizationItemSelector>();
                    IEnumerable<Item> items = purchaseSettings.Purchase.ItemIds.Select(id => _config.GetItem(id));
                    foreach (Item item in items)
                    {
                        itemSelector.SelectItem(item);
                        itemSelector.SaveItems();
                    }
                }
            };

            this.PurchaseOfferControllerStandard.ShowOffer(viewer);
        }

        private void OnButtonStickersClick()
        {
            // The callback hides this customization window.
            AlbumItemBlocker.ShowAlbumBlockWindow(_selectedItem.Id, () => { GetComponent<Window>().Hide(); });
        }

        private void OnButtonBuyClick()
        {
            // Buying while level-locked opens the level popup instead, whose price also covers the
            // skipped levels.
            if (IsBlockedByLevel)
            {
                OnButtonLevelClick();
                return;
            }

            // Hard items pay in hard currency and every other type in soft; free items never show
            // this button.
            BuyItem(
                new MyBear.Store.Purchase((int)_selectedItem.Price, _selectedItem.Type == CustomizationItemTypes.Hard ? Currencies.Hard : Currencies.Soft),
                _selectedItem.StatEvent);
        }

        private void OnButtonFreeClick()
        {
            if (IsBlockedByStickers)
            {
                OnButtonStickersClick();
            } else
            {
                SetItemAvailable();
            }
        }

        private void BuyItem(MyBear.Store.Purchase purchase, MyBear.Stat.StatEvent statEvent)
        {
            // There are two success paths. An immediate Succed unlocks the item and reports by
            // currency, Resource_Minus for hard and Resource_Plus for soft. The callback path
            // unlocks it and reports Hard_to_Soft.
            if(StoreController.DefaultStore.Buy(
                purchase,
                () =>
                {
                    SetItemAvailable();
                    StatSender.SendEvent(GameEvents.Hard_to_Soft, statEvent);
                },
                null).Succed)
            {
                SetItemAvailable();
                StatSender.SendEvent(purchase.Currency == Currencies.Hard ? GameEvents.Resource_Minus : GameEvents.Resource_Plus, statEvent);
            }
        }

        /// <summary>
        /// Ownership is recorded first so the SelectItem refresh lands in SetBlock's owned branch.
        /// The item is then worn and the toggle resynced.
        /// </summary>
        private void SetItemAvailable()
        {
            ClothesParams.AvailableItems.Add(_selectedItem.Id);
            // Only the bought bonus goes into experience here.
            GameStateProvider.Experience.AddBonus(_selectedItem.BonusBought);
            SelectItem();
            SetSelectedItemAsWorn(true);
            SetButtonWear();
        }

        #region Character
        private void SelectItemOnCharacter()
        {
            CharacterItemSelector.SelectItem(_selectedItem);
        }

        /// <summary>
        /// The Character getter also performs the lazy lookup, which registers OnLeaveFitting the
        /// first time.
        /// </summary>
        private void SetFitting()
        {
            if (_fitting)
            {
                return;
            }
            _fitting = true;
            PlaySound(Sound.SFX0046_Wonder);
            Character.Handler[TriggerFitting] = true;
        }

        private void OnLeaveFitting()
        {
            _fitting = false;
        }
        #endregion

        public string Localize(string key)
        {
            return UnityUi.Localization.Localization.Get(key);
        }
        #endregion
        #endregion

        public void PlaySound(Sound sound)
        {
            DRARITEC.Audio.SoundExtensions.Play(sound);
        }

    }
}
