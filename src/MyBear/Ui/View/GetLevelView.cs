/*
 * Fills a level-up window for one Level. It shows the level number, the money amount and the
 * currency icon, then walks the configured reward categories in order and instantiates a row
 * prefab under _root for each reward that matches this level. Each row's button hides the window,
 * raises OnWatchReward, opens the screen for that reward and then asks the rating controller
 * whether to prompt. Once all rows exist, the root is grown to fit them using its layout padding
 * and spacing. Init reads config and game state directly, so the injected dependencies must
 * already be set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MyBear.Character.Customization;
using MyBear.Config;
using MyBear.Environment;
using MyBear.Eat;
using MyBear.Enums;
using MyBear.GameState;
using MyBear.GettingLevel;
using MyBear.ItemViewers;
using MyBear.LocalizationHelpers;
using MyBear.ScriptableObjects;
using MyBear.Store;
using MyBear.Ui;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.UI;
using Categories = MyBear.GettingLevel.Categories;

namespace MyBear.UI.View
{
    public class GetLevelView : SceneObject, ILocalized
    {
        /// <summary>
        /// Localization keys for the sticker pack line, chosen by count: the first for exactly one
        /// pack, the second for any other positive count.
        /// </summary>
        private const string KeyStickerPackOne = "TX0334";
        private const string KeyStickerPacksMany = "TX0044";

        /// <summary>
        /// Placeholder token inside the localized sticker text; it is replaced with the pack count.
        /// </summary>
        private const string OldVal = "{p}";

        /// <summary>
        /// Starts with an empty handler so it can be raised without a null check when nobody has
        /// subscribed.
        /// </summary>
        public event Action OnWatchReward = () => { };

        [Dependency]
        public ConfigProviderProxy ConfigProviderProxy { get; set; }

        [Dependency]
        public ItemViewer ItemViewer { get; set; }

        [Dependency]
        public GameStateProvider GameStateProvider { get; set; }

        [Dependency]
        public PrefabProviderProxy PrefabProviderProxy { get; set; }

        [Dependency]
        public UiController UiController { get; set; }

        [Dependency]
        public EnvironmentStateController EnvironmentStateController { get; set; }

        [Dependency]
        public UserRating.AppRatingController AppRatingController { get; set; }

        /// <summary>
        /// Shown only when the window describes a level above the player's current one.
        /// </summary>
        [SerializeField] private GameObject _fader;
        [SerializeField] private Text _textLevel;
        [SerializeField] private Text _moneyText;
        [SerializeField] private GameObject _currencyHard;
        [SerializeField] private GameObject _currencySoft;
        /// <summary>
        /// Row prefab for both customization and environment items; the sticker and food rows use
        /// their own prefabs below.
        /// </summary>
        [SerializeField] private LevelRewardItemViewCustom _rewardView;
        [SerializeField] private LevelRewardItemViewCustom _rewardViewStickers;
        /// <summary>
        /// Age row prefab; this class gives it no text, image or click handler.
        /// </summary>
        [SerializeField] private LevelRewardItemView _rewardViewAge;
        [SerializeField] private LevelRewardItemViewCustom _rewardViewFood;
        [Space]
        [SerializeField] private RectTransform _root;

        private StandartWindow _window;

        public void Init(Level level)
        {
            _window = GetComponent<StandartWindow>();
            // The close button also triggers the rating prompt, so closing without picking a
            // reward still reaches it.
            _window.CloseButton.onClick.AddListener(TryShowRateAppWindow);
            
            // Example: a player at level 4 viewing level 5 gets true and sees the fader; viewing
            // level 4 or lower hides it.
            var doFade = GameStateProvider.Experience.Level < level.LevelVal;
            _fader.SetActive(doFade);

            _textLevel.text = level.LevelVal.ToString();
            _moneyText.text = level.Money.ToString();

            SetCurrency(level.Currency);

            // Captured by the button closures below so they can open windows later.
            var prefabProvider = PrefabProviderProxy.PrefabProvider;

            // Collects each row's RectTransform for the height calculation at the end.
            var allRewardRectTransform = new List<RectTransform>();

            #region Add items

            // The config's category list decides both which reward kinds appear and their order
            // from top to bottom.
            var allItems = ConfigProviderProxy.ConfigProvider.LevelsConfig.Rewards;

            foreach (var item in allItems)
            {
                switch (item)
                {
                    case Categories.StickerBoosters:
                        {
                            var packsAmount = level.StickersBoosters;
                            if (packsAmount > 0)
                            {
                                var newStickerReward = Instantiate(_rewardViewStickers, _root);
                                allRewardRectTransform.Add(newStickerReward.GetComponent<RectTransform>());
                                // Example: 3 packs picks the many-packs key and replaces the
                                // placeholder with "3"; 1 pack uses the single-pack key.
                                newStickerReward.Text.text = Localize(packsAmount == 1 ? KeyStickerPackOne : KeyStickerPacksMany).Replace(OldVal, packsAmount.ToString());
                                newStickerReward.Button.onClick.AddListener(() =>
                                {
                                    HideWindow();
                                    OnWatchReward();
                                    EnvironmentStateController.ChangeState(EnviromentEnum.Playroom);
                                    UiController.ShowWindow(prefabProvider.AlbumView);
                                    TryShowRateAppWindow();
                                });
                                // Subscribed to the window's Close event rather than the button,
                                // so the album rechecks stickers whenever this window closes; the
                                // album is looked up by type at that moment and skipped if none
                                // exists.
                                _window.Close += () =>
                                               {
                                                   var album = FindObjectOfType<Environment.Album>();
                                                   if (album != null)
                                                   {
                                                       album.CheckStickers();
                                                   }
                                               };
                            }
                            break;
                        }
                    case Categories.Food:
                        {
                            var foodStores = ConfigProviderProxy.ConfigProvider.EatConfig.FoodStores;
                            // Only the first store whose unlock level equals this level is used,
                            // so at most one food row appears.
                            var newFoodStore = foodStores.FirstOrDefault(fs => fs.UnlockLevel == level.LevelVal);
                            if (newFoodStore != null)
                            {
                                var newReward = Instantiate(_rewardViewFood, _root);
                                allRewardRectTransform.Add(newReward.GetComponent<RectTransform>());
                                newReward.Text.text = newFoodStore.LocalizedName;
                                newReward.Image.sprite = newFoodStore.StoreSprite;
                                newReward.Button.onClick.AddListener(() =>
                                {
                                    HideWindow();
                                    OnWatchReward();
                                    // The food square window is opened first and the market window
                                    // is shown after it.
                                    UiController.ShowWindow(prefabProvider.FoodSquareWindow);
                                    var foodMarketView = UiController.ShowWindow<FoodMarket.FoodMarketView>(prefabProvider.FoodMarketWindow);
                                    // Passes the store Id minus one, so a store with Id 1 opens
                                    // index 0 of the market.
                                    foodMarketView.Init(newFoodStore.Id - 1);
                                    TryShowRateAppWindow();
                                });
                            }
                            break;
                        }
                    case Categories.CustomizationItems:
                        {
                            var itemsConfig = ConfigProviderProxy.ConfigProvider.CustomizationItemsConfig;
                            // Single items come first, then multiple items, both cast to the
                            // shared Item type so ItemViewer handles them alike.
                            var itemsForUnblock = itemsConfig.SingleItems.Where(si => si.LevelUnblock == level.LevelVal).Select(si => (Item)si).ToList();
                            itemsForUnblock.AddRange(itemsConfig.MultipleItems.Where(mi => mi.LevelUnblock == level.LevelVal).Select(mi => (Item)mi));
                            if (itemsForUnblock.Count > 0)
                            {
                                foreach (var unblockItem in itemsForUnblock)
                                {
                                    var newReward = Instantiate(_rewardView, _root);
                                    allRewardRectTransform.Add(newReward.GetComponent<RectTransform>());
                                    newReward.Text.text = ItemViewer.GetItemName(unblockItem);
                                    newReward.Image.sprite = ItemViewer.GetItemIcon(unblockItem);
                                    // A foreach variable is fresh for each iteration in C# 5 and
                                    // later, so each button views its own item.
                                    newReward.Button.onClick.AddListener(() =>
                                    {
                                        HideWindow();
                                        OnWatchReward();
                                        ItemViewer.ViewItem(unblockItem);
                                        TryShowRateAppWindow();
                                    });
                                }
                            }
                            break;
                        }
                    case Categories.EnvironmentItems:
                        {
                            // Lazy query: Any and the foreach each run the filter over the config
                            // again.
                            var environmentItems = ConfigProviderProxy.ConfigProvider.UpgradableItemsConfig.CustomizationItems.Where(i => i.Level == level.LevelVal);
                            if (environmentItems.Any())
                            {
                                foreach (var environmentItem in environmentItems)
                                {
                                    var newReward = Instantiate(_rewardView, _root);
                                    allRewardRectTransform.Add(newReward.GetComponent<RectTransform>());
                                    newReward.Text.text = ItemViewer.GetItemName(environmentItem);
                                    newReward.Image.sprite = ItemViewer.GetItemIcon(environmentItem);
                                    newReward.Button.onClick.AddListener(() =>
                                    {
                                        HideWindow();
                                        OnWatchReward();
                                        ItemViewer.ViewItem(environmentItem);
                                        TryShowRateAppWindow();
                                    });
                                }
                            }
                            break;
                        }
                    case Categories.AgeIncrease:
                        {
                            // The age row is added only when this level raises the age.
                            if (level.IncreaseAge)
                            {
                                var newAgeIncrease = Instantiate(_rewardViewAge, _root);
                                allRewardRectTransform.Add(newAgeIncrease.GetComponent<RectTransform>());
                            }
                            break;
                        }
                    default:
                        // Any category without a case here throws, so each new config category
                        // needs a case.
                        throw new ArgumentOutOfRangeException();
                }
            }

            #endregion

#region Resize window height

            var vertLayoutGroup = _root.GetComponent<VerticalLayoutGroup>();
            // Starts from the layout's top plus bottom padding.
            float heightWindow = vertLayoutGroup.padding.vertical;

            foreach (var rect in allRewardRectTransform)
            {
                heightWindow += rect.sizeDelta.y;
            }

            if (allRewardRectTransform.Count > 1)
            {
                // Spacing lies only between rows, so n rows add n-1 gaps. Example: padding 20,
                // three rows 100 high and spacing 10 give 20 + 300 + 20 = 340.
                heightWindow += (allRewardRectTransform.Count - 1) * vertLayoutGroup.spacing;
            }

            // The root only grows; if the rows already fit in its current height, it keeps its
            // size.
            if (heightWindow > _root.sizeDelta.y)
            {
                _root.sizeDelta = new Vector2(_root.sizeDelta.x, heightWindow);
            }

#endregion
        }

        /// <summary>
        /// ILocalized implementation; returns the string for the key from the shared localization
        /// table.
        /// </summary>
        public string Localize(string key)
        {
            return UnityUi.Localization.Localization.Get(key);
        }

        private void TryShowRateAppWindow()
        {
            // Passes the player's current level rather than the displayed one, and leaves the
            // decision to show the prompt to AppRatingController.
            var condition = UserRating.AppRatingController.ShowCondition.NewLevel;
            var newLevel = GameStateProvider.Experience.Level;
            AppRatingController.ShowRateAppWindow(condition, newLevel);
        }

        private void SetCurrency(Currencies currency)
        {
            // Hard or Soft shows exactly one icon; any other currency value hides both.
            _currencyHard.SetActive(currency == Currencies.Hard);
            _currencySoft.SetActive(currency == Currencies.Soft);
        }

        private void HideWindow()
        {
            // Uses the StandartWindow fetched in Init, so Init must have run first.
            _window.Hide();
        }
    }
}
