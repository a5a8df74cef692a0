/*
 * Keeps track of which environment item sits in each scene slot, and runs the upgrade and
 * customization panel for one category at a time. Init reads the config and the saved upgrade
 * parameters, then subscribes ChangeEnviroment, which fills every slot from saved progress or from
 * the start defaults. InitAfterLocViewOpen builds an Order-sorted linked list of the category's
 * items and picks the current node; SelectNext and SelectPrevious then walk that list, previewing
 * each item in the slot and refreshing the view's buttons. Purchases go through the upgrade store
 * into BuyItem, which refreshes the slot, raises UpdateViews and may play a new-grade effect that
 * also saves the item. Init must run first, and InitAfterLocViewOpen must run before any selection
 * or buy call, because those calls read _currentItemNode, _upgrItemSlot and _view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Animation.Character;
using Assets.Scripts.Store;
using BlockHandler;
using Config.MyBearConfig;
using Config.MyBearConfig.Items.UpgardableItems;
using Config.MyBearConfig.UpgardableItems;
using Config.MyBearConfig.Upgardes;
using MyBear.Album;
using MyBear.Chests;
using MyBear.Enums;
using MyBear.Extension;
using MyBear.Hints;
using MyBear.LocalizationHelpers;
using MyBear.Store;
using MyBear.Storer;
using MyBear.TimeUtils;
using MyBear.UI;
using MyBear.UI.View;
using MyBear.UI.View.Customization;
using MyBear.Upgrades.UpgradeState;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Extension = MyBear.Extension.Extension;
using UpgradeItem = Config.MyBearConfig.Items.UpgardableItems.UpgradeItem;

namespace MyBear.Upgrades
{
    public class EnviromentUpgradeController : SceneObject, ILocalized
    {
        #region Injectors

        [Dependency]
        public ConfigProviderProxy ConfigProviderProxy { get; set; }

        [Dependency]
        public GameState.GameStateProvider GameStateProvider { get; set; }

        [Dependency]
        public EnvironmentStateController EnvironmentStateController { get; set; }

        [Dependency]
        public BaseStoreController BaseStoreController { get; set; }

        [Dependency]
        public Ui.UiController UiController { get; set; }

        [Dependency]
        public PrefabProviderProxy PrefabProviderProxy { get; set; }

        [Dependency]
        public LevelBlockHandler LevelBlockHandler { get; set; }

        [Dependency]
        public AgeController AgeController { get; set; }

        [Dependency]
        public ParametrHintController ParametrHintController { get; set; }

        [Dependency]
        public NewGradeEffectHandler NewGradeEffectHandler { get; set; }

        [Dependency]
        public AlbumItemBlocker AlbumItemBlocker { get; set; }

        [Dependency]
        public ChestController ChestController { get; set; }

        #endregion

        /// <summary>
        /// Animator handler key set when the character is shown in the bedroom while sleeping.
        /// </summary>
        private const string ParametreSleep = "Sleep";

        private UpgradableItemsConfig _config;
        private UpgradeParams _upgradeParams;
        private Categories _currentCategory;
        /// <summary>
        /// Items of the open category for the current environment, sorted by Order; rebuilt on each
        /// InitAfterLocViewOpen and walked by the select methods.
        /// </summary>
        private LinkedList<EnvironmentItem> _itemsDescription;
        /// <summary>
        /// Node of the item being browsed; CurrentItem reads its Value, so it must be set before
        /// any view or buy method runs.
        /// </summary>
        private LinkedListNode<EnvironmentItem> _currentItemNode;
        private EnviromentSlot _upgrItemSlot;
        private LocUpgradeView _view;
        private EnviromentEnum _currentEnviroment;
        private EnviromentParams _stateInSavedProgress;
        private SlotBehaviorFactory _behaviorFactory;
        /// <summary>
        /// Item persisted for the open slot; the on/off toggle compares the browsed item against
        /// it, and SetRightState restores it.
        /// </summary>
        private EnvironmentItem _currentSaveItem;
        /// <summary>
        /// Running timed upgrades, read from UpgradeParams.TimeUpgrades in Init.
        /// </summary>
        private List<EnvironmentItem> _timeGrades;
        /// <summary>
        /// Highest Order among available upgrade items of the category (0 when none); limits how
        /// far SetNextIfGrade and SetPrevIfGrade can browse.
        /// </summary>
        private int _gradeLevel;
        private CharacterAnimationController _character;
        /// <summary>
        /// Set by ShowEffectsIfNeed and consumed once by ShowStateObjects to play the "Decoration"
        /// animation.
        /// </summary>
        private bool _setAnimation;
        /// <summary>
        /// Item of the open category that has a timed upgrade running, or null; when set, the slot
        /// shows it and price setup is skipped.
        /// </summary>
        private EnvironmentItem _currentTimeGrade;

        /// <summary>
        /// Starts with an empty handler so it can be raised without a null check.
        /// </summary>
        public event Action<ItemState> UpdateViews = (s) => { };

        /// <summary>
        /// Destroys the chest and stops the hint timer, then hides the character unless the player
        /// is in bed outside the bedroom. The character found here is cached for ShowStateObjects.
        /// </summary>
        public void HideStateObjects()
        {
            ChestController.DestroyChest();
            ParametrHintController.StopTimer();
            if (EnvironmentStateController.CurrentState != EnviromentEnum.Bedroom && GameStateProvider.InBed)
            {
                return;
            }

            // Looked up only when not cached; ShowStateObjects clears the cache after use, so each
            // hide does a fresh scene search.
            if (_character == null)
            {
                _character = FindObjectOfType<CharacterAnimationController>();
            }

            _character.gameObject.SetActive(false);
        }

        /// <summary>
        /// Restarts the hint and chest timers and, outside the in-bed-elsewhere case, reactivates
        /// the character that HideStateObjects cached and applies the current age.
        /// </summary>
        public void ShowStateObjects()
        {
            ParametrHintController.RestartTimer();
            ChestController.ShowNextChestDellay();
            if (EnvironmentStateController.CurrentState != EnviromentEnum.Bedroom && GameStateProvider.InBed)
            {
                return;
            }

            _character.gameObject.SetActive(true);
            _character.CheckBaseParametrs();
            AgeController.ApplyCurrentAge(EnvironmentStateController.CurrentState);
            // A sleeping character in the bedroom gets the sleep flag, and any pending decoration
            // animation is dropped.
            if (EnvironmentStateController.CurrentState == EnviromentEnum.Bedroom && GameStateProvider.Sleeping)
            {
                _character.Handler[ParametreSleep] = true;
                _character = null;
                _setAnimation = false;
                return;
            }

            // Plays the decoration animation once after a purchase effect, then clears the flag.
            if (_setAnimation)
            {
                _setAnimation = false;
                _character.Handler["Decoration"] = true;
            }

            // Releases the cached character so the next HideStateObjects searches the scene again.
            _character = null;
        }

        /// <summary>
        /// Must run before the other methods: it caches config and saved upgrade state and hooks
        /// environment changes to slot filling.
        /// </summary>
        public void Init()
        {
            _behaviorFactory = new SlotBehaviorFactory();
            _config = ConfigProviderProxy.ConfigProvider.UpgradableItemsConfig;
            _upgradeParams = GameStateProvider.GameState.UpgradeParams;
            _timeGrades = GameStateProvider.GameState.UpgradeParams.TimeUpgrades;
            EnvironmentStateController.ChangeEnviroment += ChangeEnviroment;
        }

        /// <summary>
        /// Called on each environment change; fills every slot in the scene with its saved item, or
        /// with the config item that matches the slot's item type, is available on start and fits
        /// this environment and category; the slot gets null when neither exists.
        /// </summary>
        private void ChangeEnviroment(EnviromentEnum enviromentEnum)
        {
            _currentEnviroment = enviromentEnum;
            // Bath and Wath share the Bathroom saved state and config items.
            if (enviromentEnum == EnviromentEnum.Bath)
            {
                _currentEnviroment = EnviromentEnum.Bathroom;
            }

            if (enviromentEnum == EnviromentEnum.Wath)
            {
                _currentEnviroment = EnviromentEnum.Bathroom;
            }

            // Null when nothing is saved for this environment, in which case every slot falls back
            // to its start default.
            _stateInSavedProgress =
                _upgradeParams.UpgradeState.FirstOrDefault(x => x.Enviroment == _currentEnviroment);
            var slots = GetSlots().ToList();
            foreach (var slot in slots)
            {
                var savedItem = _stateInSavedProgress == null
                    ? null
                    : _stateInSavedProgress.CategoryParams.FirstOrDefault(x => x.Category == slot.Category);
                EnvironmentItem saveItem = savedItem == null ? null : savedItem.EnvironmentItem;
                EnvironmentItem startDefaultItem = _config.EnviromentItems.FirstOrDefault(x =>
                    x.GetType() == slot.ItemType && x.AvailableOnStart &&
                    x.EnviromentType == _currentEnviroment && x.Category == slot.Category);

                EnvironmentItem item = saveItem ?? startDefaultItem;

                slot.ItemInSlot = _behaviorFactory.GetBehavior(slot).FillSlot(item);
            }
        }

        /// <summary>
        /// Order matters: SetRightState first puts the previously saved item back into the previous
        /// slot; then the list and current node are built from saved state, overridden by a running
        /// timed upgrade and then by a requested id. The grade level is recomputed before the
        /// description and buttons are set. Returns the current item's state and slot type.
        /// </summary>
        public ItemState InitAfterLocViewOpen(LocUpgradeView view, Categories category, string id = null,
            bool showEffects = false, bool hideLocWindow = false)
        {
            SetRightState();
            _view = view;
            _currentCategory = category;
            // Null when no slot in the scene has this category.
            _upgrItemSlot = GetSlots().FirstOrDefault(i => i.Category == _currentCategory);

            var items = GetEnviromentItemsFromConfig(_currentCategory, EnvironmentStateController.CurrentState)
                .OrderBy(x => x.Order).ToList();
            CheckStartDefaultItems(items);
            CheckTimeGrade(items);
            CheckIfViewObject(id, items);
            UpdateGradesLevel();
            view.DescriptionText.text = CurrentItem.LocalizedDescription;

            if (showEffects)
            {
                ShowEffectsIfNeed(ShowPrevItem, ShowNextItem, hideLocWindow);
            }

            CheckItemBlock();
            SetBonusButton();
            CheckNewItem(_currentItemNode);

            // A running timed upgrade is shown in the slot, and the customization price setup is
            // skipped.
            if (_currentTimeGrade != null)
            {
                _behaviorFactory.GetBehavior(_upgrItemSlot).ChangeItem(_currentTimeGrade);
                return CurentItemState();
            }

            SetCustomizationItemPrize();
            return CurentItemState();
        }

        /// <summary>
        /// Applies only to customization items: a price of 0 shows the free label; otherwise the
        /// price text is shown with the icon of its currency.
        /// </summary>
        private void SetCustomizationItemPrize()
        {
            var customizationItem = CurrentItem as CustomizationItem;
            if (customizationItem == null)
            {
                return;
            }

            if (customizationItem.CurrencyPrice.Price == 0)
            {
                SetFreeButton(true);
                return;
            }

            SetFreeButton(false);
            _view.BuyButton.Loc.Localize(customizationItem.CurrencyPrice.Price.ToString());
            // A currency other than Hard or Soft leaves both icons active from
            // SetFreeButton(false).
            switch (customizationItem.CurrencyPrice.Currency)
            {
                case Currencies.Hard:
                    _view.BuyButton.CurrencyHard.SetActive(true);
                    _view.BuyButton.CurrencySoft.SetActive(false);
                    break;
                case Currencies.Soft:
                    _view.BuyButton.CurrencyHard.SetActive(false);
                    _view.BuyButton.CurrencySoft.SetActive(true);
                    break;
            }
        }

        /// <summary>
        /// Shows either the free label or the price label with both currency icons, never both
        /// sets.
        /// </summary>
        private void SetFreeButton(bool free)
        {
            _view.BuyButton.CurrencyHard.gameObject.SetActive(!free);
            _view.BuyButton.CurrencySoft.gameObject.SetActive(!free);
            _view.BuyButton.Loc.gameObject.SetActive(!free);
            _view.BuyButton.LocFree.gameObject.SetActive(free);
        }

        /// <summary>
        /// When a caller asks for a specific item id, that item becomes current and is previewed in
        /// the slot, overriding the saved or timed choice.
        /// </summary>
        private void CheckIfViewObject(string id, List<EnvironmentItem> items)
        {
            if (id != null)
            {
                _currentItemNode = _itemsDescription.Find(items.FirstOrDefault(x => x.Id == id));
                _behaviorFactory.GetBehavior(_upgrItemSlot).ChangeItem(_currentItemNode.Value);
            }
        }

        /// <summary>
        /// If a timed upgrade runs for this category and environment, the browsed node moves to
        /// that item; otherwise the timed marker is cleared.
        /// </summary>
        private void CheckTimeGrade(List<EnvironmentItem> items)
        {
            var timeGradeItem = GetTimeGradeItemFromConfig(_currentCategory, EnvironmentStateController.CurrentState);
            if (timeGradeItem != null)
            {
                _currentItemNode = _itemsDescription.Find(items.FirstOrDefault(x => x.Id == timeGradeItem.Id));
                _currentTimeGrade = _currentItemNode.Value;
            }
            else
            {
                _currentTimeGrade = null;
            }
        }

        /// <summary>
        /// Needs _stateInSavedProgress from ChangeEnviroment, a saved entry for the slot's category
        /// and a start item in config; First throws InvalidOperationException when either is
        /// missing. The current node is the saved item, or the start default when nothing has been
        /// saved.
        /// </summary>
        private void CheckStartDefaultItems(List<EnvironmentItem> items)
        {
            var startSaveItem = _stateInSavedProgress.CategoryParams.First(x => x.Category == _upgrItemSlot.Category);
            var startDefaultItem =
                _config.EnviromentItems.First(x => x.AvailableOnStart && x.Category == _currentCategory &&
                    x.EnviromentType == EnvironmentStateController.CurrentState);
            _itemsDescription = new LinkedList<EnvironmentItem>(items);
            _currentItemNode = startSaveItem.EnvironmentItem != null
                ? _itemsDescription.Find(items.FirstOrDefault(x => x.Id == startSaveItem.EnvironmentItem.Id))
                : _itemsDescription.Find(items.FirstOrDefault(x => x.Id == startDefaultItem.Id));
            _currentSaveItem = _currentItemNode.Value;
            SetOnOfButton();
        }

        /// <summary>
        /// Shown only for locked items with a nonzero ExperienceBuy. Listeners are removed before
        /// one is added, so repeated calls do not stack click handlers.
        /// </summary>
        private void SetBonusButton()
        {
            _view.DisableBonusButon();
            if (GetUpgradeState(CurrentItem) != UpgradeStateEnum.NotAvailable)
            {
                return;
            }

            if (CurrentItem.ExperienceBuy == 0)
            {
                _view.BonusView.gameObject.SetActive(false);
                return;
            }

            _view.BonusView.gameObject.SetActive(true);
            _view.SetBonusButton(CurrentItem.ExperienceBuy);
            _view.BonusView.Button.onClick.RemoveAllListeners();
            _view.BonusView.Button.onClick.AddListener(() =>
            {
                ExperienceBonusView bonusBuyView = UiController.ShowWindow<ExperienceBonusView>(
                    PrefabProviderProxy.PrefabProvider.ExpBonus,
                    new Ui.ShowParams {ChangeStateToEmpty = false, HidePreviousWindows = false});
                bonusBuyView.TextBonusBought.GetComponent<UnityUi.Localization.UiTextCodeLocalizer>()
                    .Localize(CurrentItem.ExperienceBuy.ToString());
                bonusBuyView.BonusText.text = Localize(bonusBuyView.BuyKey);
            });
        }

        /// <summary>
        /// Example: browsing the saved item turns the toggle on and disables it; browsing any other
        /// item turns it off and lets the player select it.
        /// </summary>
        private void SetOnOfButton()
        {
            var isOnButton = CurrentItem.Id == _currentSaveItem.Id;
            _view.OnOf.isOn = isOnButton;
            _view.OnOf.interactable = !isOnButton;
        }

        /// <summary>
        /// Resets the lock button, and for locked items wires it to the level-block view and/or the
        /// album-block window. When both blocks apply, both listeners run on one click.
        /// </summary>
        private void CheckItemBlock()
        {
            _view.DisableBlockButton();
            if (GetUpgradeState(CurrentItem) != UpgradeStateEnum.NotAvailable)
            {
                return;
            }

            _view.LockButtonView.Button.onClick.RemoveAllListeners();
            var levelInfo = CurrentItem.ToLevelInfo();
            if (!LevelBlockHandler.LevelAvailable(levelInfo))
            {
                _view.SetBlockLevelButtons(levelInfo.MaxLevel);
                _view.LockButtonView.Button.onClick.AddListener(
                    () => { LevelBlockHandler.SetLevelBlockView(levelInfo, StartBuyFromLevelBlock); });
            }

            if (AlbumItemBlocker.IsItemBlockedInAlbum(CurrentItem.Id))
            {
                _view.SetAlbomLevelButtons();
                _view.LockButtonView.Button.onClick.AddListener(() =>
                {
                    AlbumItemBlocker.ShowAlbumBlockWindow(CurrentItem.Id, () => { _view.GetComponent<Window>().Hide(); });
                });
            }
        }

        /// <summary>
        /// Upgrade items advance under the grade-level limit; customization items wrap from the
        /// last item to the first. Then the slot preview and every button are refreshed for the new
        /// item.
        /// </summary>
        public ItemState SelectNext()
        {
            LinkedListNode<EnvironmentItem> next = null;
            if (_currentItemNode.Value is UpgradeItem)
            {
                next = SetNextIfGrade();
            }

            if (_currentItemNode.Value is CustomizationItem)
            {
                next = _currentItemNode.Next ?? _itemsDescription.First;
            }

            var item = SetItem(next);
            var upgradItem = item.Value;
            _behaviorFactory.GetBehavior(_upgrItemSlot).ChangeItem(upgradItem);
            CheckItemBlock();
            SetBonusButton();
            SetOnOfButton();
            SetCustomizationItemPrize();
            CheckNewItem(item);
            return new ItemState() {State = GetUpgradeState(CurrentItem), SlotType = _upgrItemSlot.ItemType};
        }

        /// <summary>
        /// Mirror of SelectNext: upgrade items step back under the grade limit, and customization
        /// items wrap from the first item to the last.
        /// </summary>
        public ItemState SelectPrevious()
        {
            LinkedListNode<EnvironmentItem> prev = null;
            if (_currentItemNode.Value is UpgradeItem)
            {
                prev = SetPrevIfGrade();
            }

            if (_currentItemNode.Value is CustomizationItem)
            {
                prev = _currentItemNode.Previous ?? _itemsDescription.Last;
            }

            var item = SetItem(prev);
            var upgradItem = item.Value;
            _behaviorFactory.GetBehavior(_upgrItemSlot).ChangeItem(upgradItem);
            CheckItemBlock();
            SetBonusButton();
            SetOnOfButton();
            SetCustomizationItemPrize();
            CheckNewItem(item);
            return new ItemState() {State = GetUpgradeState(CurrentItem), SlotType = _upgrItemSlot.ItemType};
        }

        /// <summary>
        /// Viewing an item clears its "new" mark in the saved params.
        /// </summary>
        private void CheckNewItem(LinkedListNode<EnvironmentItem> currentItem)
        {
            if (_upgradeParams.NewItemContains(currentItem.Value.Id))
            {
                _upgradeParams.RemoveNewItem(currentItem.Value.Id);
            }
        }


        /// <summary>
        /// Writes the item into saved progress for the given environment and category; First throws
        /// when either entry is missing.
        /// </summary>
        public void SetCurrentItem(EnvironmentItem item, EnviromentEnum enviroment, Categories category)
        {
            var inState = _upgradeParams.UpgradeState.First(x => x.Enviroment == enviroment);
            var categoryParams = inState.CategoryParams;
            var itemState = categoryParams.First(x => x.Category == category);
            itemState.EnvironmentItem = item;
        }

        /// <summary>
        /// Only for upgrade items. Example: available upgrades with Orders 1 and 2 give _gradeLevel
        /// 2; none gives 0.
        /// </summary>
        private void UpdateGradesLevel()
        {
            if (_currentItemNode.Value is UpgradeItem)
            {
                var availableItems =
                    _upgradeParams.GetAvailableItemsOfCategory(_currentCategory).Cast<UpgradeItem>().ToList();
                _gradeLevel = availableItems.Any() ? availableItems.Max(x => x.Order) : 0;
            }
        }

        /// <summary>
        /// Timed upgrade running for this category in this environment, or null.
        /// </summary>
        private EnvironmentItem GetTimeGradeItemFromConfig(Categories currentCategory, EnviromentEnum currentState)
        {
            return _timeGrades.FirstOrDefault(x => x.Category == currentCategory && x.EnviromentType == currentState);
        }

        /// <summary>
        /// First running timed upgrade in the current environment, in any category.
        /// </summary>
        public EnvironmentItem GetLocTimeGrade()
        {
            return _timeGrades.FirstOrDefault(x => x.EnviromentType == _currentEnviroment);
        }

        private ItemState CurentItemState()
        {
            return new ItemState() {State = GetUpgradeState(CurrentItem), SlotType = _upgrItemSlot.ItemType};
        }

        /// <summary>
        /// Example with _gradeLevel 2 and Orders 1 to 5: from Order 2, next is 3 (3 &lt;= 3) and
        /// browsing moves to it; from 3, next is 4 (&gt; 3), so browsing wraps to the first item.
        /// The player therefore sees at most one level beyond the highest owned.
        /// </summary>
        private LinkedListNode<EnvironmentItem> SetNextIfGrade()
        {
            LinkedListNode<EnvironmentItem> next = null;
            if (_currentItemNode.Next == null)
            {
                next = _itemsDescription.First;
            }

            if (_currentItemNode.Next != null && _currentItemNode.Next.Value.Order <= _gradeLevel + 1)
            {
                next = _currentItemNode.Next;
            }

            if (_currentItemNode.Next != null && _currentItemNode.Next.Value.Order > _gradeLevel + 1)
            {
                next = _itemsDescription.First;
            }

            return next;
        }

        /// <summary>
        /// At the head of the list, browsing jumps to the item with Order _gradeLevel + 1 and falls
        /// back to Order _gradeLevel when that does not exist. Example: _gradeLevel 2 goes from the
        /// first item to Order 3.
        /// </summary>
        private LinkedListNode<EnvironmentItem> SetPrevIfGrade()
        {
            var prev = _currentItemNode.Previous ?? _itemsDescription.Find(
                           _itemsDescription.FirstOrDefault(x => x.Order == _gradeLevel + 1));

            prev = prev ?? _itemsDescription.Find(
                       _itemsDescription.FirstOrDefault(x => x.Order == _gradeLevel));
            return prev;
        }

        /// <summary>
        /// Moves the current node and updates the description text; every later refresh reads
        /// CurrentItem from this node.
        /// </summary>
        private LinkedListNode<EnvironmentItem> SetItem(LinkedListNode<EnvironmentItem> item)
        {
            _currentItemNode = item;
            _view.DescriptionText.text = CurrentItem.LocalizedDescription;
            return _currentItemNode;
        }

        /// <summary>
        /// Persists the browsed item for this slot and makes it the saved reference, so the toggle
        /// becomes on and disabled.
        /// </summary>
        public void SaveItemOnScene()
        {
            SetCurrentItem(CurrentItem, EnvironmentStateController.CurrentState, _currentCategory);
            _currentSaveItem = CurrentItem;
            SetOnOfButton();
        }

        private IEnumerable<EnvironmentItem> GetEnviromentItemsFromConfig(Categories category, EnviromentEnum enviroment)
        {
            return _config.EnviromentItems.Where(x => x.Category == category && x.EnviromentType == enviroment);
        }

        /// <summary>
        /// Searches the scene on every call, so slots added or removed at runtime are picked up.
        /// </summary>
        private IEnumerable<EnviromentSlot> GetSlots()
        {
            return FindObjectsOfType<EnviromentSlot>();
        }

        /// <summary>
        /// A level block and then an album block can stop the purchase and show their own windows.
        /// A customization item is bought with soft currency right away. An upgrade item opens a
        /// panel with a fast hard price and a long soft price.
        /// </summary>
        public void BuyUpgrade()
        {
            if (!LevelBlockHandler.LevelAvailable(CurrentItem.ToLevelInfo()))
            {
                LevelBlockHandler.SetLevelBlockView(CurrentItem.ToLevelInfo(), StartBuyFromLevelBlock);
                return;
            }

            if (AlbumItemBlocker.IsItemBlockedInAlbum(CurrentItem.Id))
            {
                AlbumItemBlocker.ShowAlbumBlockWindow(CurrentItem.Id, () => { _view.GetComponent<Window>().Hide(); });
                return;
            }

            var customizationItem = CurrentItem as CustomizationItem;
            if (customizationItem != null)
            {
                StartBuyProcess(Currencies.Soft);
            }

            var upgradeItem = CurrentItem as UpgradeItem;
            if (upgradeItem != null)
            {
                var windowBuy = UiController.ShowWindow<BuyUpgradePanelView>(PrefabProviderProxy.PrefabProvider.ImprovePanel,
                    new Ui.ShowParams {HidePreviousWindows = false, ChangeStateToEmpty = false});
                windowBuy.Description.text = upgradeItem.LocalizedDescription;
                windowBuy.Time.text = TimeFormater.GetPerfectTimeString(upgradeItem.Time);
                windowBuy.Hard.text = upgradeItem.FastPrice.Price.ToString();
                windowBuy.Soft.text = upgradeItem.LongPrice.Price.ToString();
                windowBuy.HardBuy.onClick.AddListener(() =>
                {
                    StartBuyProcess(Currencies.Hard);
                });
                // Only one timed upgrade is handled at a time: if one is running in any category,
                // the soft button shows its timer instead of starting a second one.
                var gradeForAny = AnyGrade() as UpgradeItem;
                if (gradeForAny == null)
                {
                    windowBuy.SoftBuy.onClick.AddListener(() =>
                    {
                        StartBuyProcess(Currencies.Soft);
                    });
                }
                else
                {
                    windowBuy.SoftBuy.onClick.AddListener(() =>
                    {
                        var haveTimeGrade = UiController.ShowWindow<HaveGradeYetView>(PrefabProviderProxy.PrefabProvider.HaveGradeYet,
                            new Ui.ShowParams {HidePreviousWindows = false, ChangeStateToEmpty = false});
                        haveTimeGrade.TimerView.Init(gradeForAny.UpgradeEndTime, gradeForAny.Time, haveTimeGrade.Close);
                        haveTimeGrade.Text.text = gradeForAny.LocalizedDescription;
                    });
                }
            }
        }

        /// <summary>
        /// Finishes a running timed upgrade with hard currency.
        /// </summary>
        public void BuyTimeGrade()
        {
            StartBuyProcess(Currencies.Hard, true);
        }

        /// <summary>
        /// The store reports an immediate result, and the callback handles completion later; both
        /// paths run BuyItem and show the timed effect when the item is now in progress. The
        /// callback reads CurrentItem when it runs, so it acts on whatever item is current at that
        /// moment.
        /// </summary>
        private void StartBuyProcess(Currencies currencies, bool timeGrade = false)
        {
            var result = BaseStoreController.UpgradeStore.Buy(CurrentItem, currencies, () =>
            {
                BuyItem(new BaseStore.BuyResult() {HideCurrentWindow = true});
                var windowBuyTimeGrade = FindObjectOfType<BuyUpgradePanelView>();
                if (windowBuyTimeGrade != null)
                {
                    windowBuyTimeGrade.GetComponent<Window>().Hide();
                }

                if (GetUpgradeState(CurrentItem) == UpgradeStateEnum.InProgress)
                {
                    _view.SetTimeGradeEffect(_currentCategory, true);
                }
            }, timeGrade);
            if (result.Succed)
            {
                BuyItem(result);
                if (GetUpgradeState(CurrentItem) == UpgradeStateEnum.InProgress)
                {
                    _view.SetTimeGradeEffect(_currentCategory, true);
                }
            }
        }

        /// <summary>
        /// Order of steps: the slot records the purchase, the lock state refreshes, listeners get
        /// the new state, the grade level is recomputed, and then the new-grade effect plays if the
        /// item became available.
        /// </summary>
        private void BuyItem(BaseStore.BuyResult result)
        {
            _behaviorFactory.GetBehavior(_upgrItemSlot).BuyFromSlot(result.HideCurrentWindow, CurrentItem);
            CheckItemBlock();
            UpdateViews(CurentItemState());
            UpdateGradesLevel();
            ShowEffectsIfNeed(ShowPrevItem, ShowNextItem);
        }

        /// <summary>
        /// Returns the slot preview of the item one Order below the current one in the same
        /// category; First throws when there is none, for example at Order 1.
        /// </summary>
        private GameObject ShowPrevItem()
        {
            var upgradeItem = _config.UpgradableItems.First(x =>
                x.Order == CurrentItem.Order - 1 && x.Category == CurrentItem.Category);
            return _behaviorFactory.GetBehavior(_upgrItemSlot).ChangeItem(upgradeItem);
        }

        /// <summary>
        /// Returns the slot preview of the current item, used as the "after" object of the effect.
        /// </summary>
        private GameObject ShowNextItem()
        {
            return _behaviorFactory.GetBehavior(_upgrItemSlot).ChangeItem(CurrentItem);
        }

        /// <summary>
        /// Purchase started from the level-block window with the purchaseable it supplies, then
        /// handled like any other completed buy.
        /// </summary>
        private void StartBuyFromLevelBlock(IPurchaseable purchaseable)
        {
            var result = BaseStoreController.UpgradeStore.BuyFromLevel(CurrentItem, purchaseable);
            BuyItem(result);
        }

        /// <summary>
        /// Runs only when the current item is now Available: it flags the decoration animation for
        /// the next ShowStateObjects, saves the item into the slot and plays the effect with the
        /// before and after previews.
        /// </summary>
        private void ShowEffectsIfNeed(Func<GameObject> showPrev, Func<GameObject> showNext, bool hideLocWindow = false)
        {
            if (GetUpgradeState(CurrentItem) != UpgradeStateEnum.Available)
            {
                return;
            }

            _setAnimation = true;
            SaveItemOnScene();
            NewGradeEffectHandler.ShowEffect(CurrentItem, hideLocWindow, showPrev, showNext);
        }

        /// <summary>
        /// Throws when no node is current, so callers depend on InitAfterLocViewOpen having run.
        /// </summary>
        private EnvironmentItem CurrentItem
        {
            get { return _currentItemNode.Value; }
        }

        /// <summary>
        /// Puts the saved item back into the slot, discarding whatever was being previewed while
        /// browsing.
        /// </summary>
        public void SetRightState()
        {
            if (_currentSaveItem != null)
            {
                _behaviorFactory.GetBehavior(_upgrItemSlot).ChangeItem(_currentSaveItem);
            }
        }

        /// <summary>
        /// The current item must be among the running timed upgrades and must be an UpgradeItem;
        /// otherwise First or the cast throws.
        /// </summary>
        public void InitTimer(TimerView view)
        {
            var item = _timeGrades.First(i => i.Id == CurrentItem.Id);
            var upItem = (UpgradeItem) item;
            view.Init(item.UpgradeEndTime, upItem.Time, () => { });
        }

        /// <summary>
        /// Available takes priority over InProgress. For a running UpgradeItem it also writes the
        /// finish-now price onto the time-grade button as a side effect. The item must be found in
        /// config by reference, or First throws.
        /// </summary>
        private UpgradeStateEnum GetUpgradeState(EnvironmentItem item)
        {
            bool available = _upgradeParams.AvailableItemsContains(item.Id) ||
                             _config.EnviromentItems.First(i => i == item).AvailableOnStart;
            bool inProgress = !(_upgradeParams.TimeUpgrades.FirstOrDefault(x => x.Id == item.Id) == null);
            if (inProgress)
            {
                var upgradeItem = item as UpgradeItem;
                if (upgradeItem != null)
                {
                    _view.TimeGradeButton.GetComponentInChildren<Text>().text =
                        upgradeItem.TimeFastPricre.Price.ToString();
                }
            }

            if (available)
            {
                return UpgradeStateEnum.Available;
            }

            return inProgress ? UpgradeStateEnum.InProgress : UpgradeStateEnum.NotAvailable;
        }

        /// <summary>
        /// First running timed upgrade in any category, or null when none is running.
        /// </summary>
        public EnvironmentItem AnyGrade()
        {
            return _upgradeParams.TimeUpgrades.FirstOrDefault();
        }

        /// <summary>
        /// Resolves a localization key through the shared localization table; the bonus window uses
        /// it for its text.
        /// </summary>
        public string Localize(string key)
        {
            return UnityUi.Localization.Localization.Get(key);
        }
    }
}
