/*
 * Shows a reward chest in the playroom and runs the window where the player picks one of several
 * chest slots to reveal a prize. Init hooks level rewards and environment changes. Those feed
 * AddChest and ShowNextChestDellay, which after a configured delay call NextChest to spawn either
 * a queued level chest or a random time or currency chest. Tapping the spawned chest opens a
 * SelectChestView through ShowChestView or ShowNonConsumableChestView, and tapping a slot runs
 * FillAfterClick, which reveals the prize, grants it and schedules the next chest. The methods
 * share _currentLevelChest, _chestGo, _chestView, _privModel, _curentRandomCHest and
 * _currentStatKey, and Init must run before any of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Config.MyBearConfig.Chest;
using DRARITEC.Audio;
using DRARITEC.Generic.Extensions;
using MyBear.Ads;
using MyBear.Album;
using MyBear.Controllers.Advertisement;
using MyBear.Enums;
using MyBear.Eat;
using MyBear.Environment;
using MyBear.Prize;
using MyBear.Spawner;
using MyBear.Store;
using MyBear.UI;
using MyBear.UI.View;
using MyBear.UI.View.Chest;
using MyBear.Ui;
using MyBear.Character.Actions;
using MyBear.Config;
using MyBear.GameState;
using MyBear.Hints;
using MyBear.Stat;
using MyBear.Storer;
using UniRx;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using DG.Tweening;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace MyBear.Chests
{
    /// <summary>
    /// Scene object that owns at most one spawned chest at a time, tracked in _chestGo, plus the
    /// selection window it opens.
    /// </summary>
    public class ChestController : SceneObject, ISoundPlayer
    {
        [SerializeField]
        List<GameObject> _chestModels;
        /// <summary>
        /// Last model chosen by SelectModel; the slot chests inside the selection window are
        /// spawned with this same model.
        /// </summary>
        GameObject _privModel;

        /// <summary>
        /// Saved chest state from the game state; AvailableChests acts as a queue of level chests
        /// still to be shown.
        /// </summary>
        ChestsParams _chestsParams;
        /// <summary>
        /// Animator trigger names indexed by the tapped slot's position in the free-slot list in
        /// FillAfterClick, so only four slot positions have a trigger.
        /// </summary>
        List<string> _animatorKeys = new List<string>
        {
            "Chest1",
            "Chest2",
            "Chest3",
            "Chest4"
        };
        #region DI
        [Dependency]
        public ConfigProviderProxy ConfigProviderProxy { get; set; }

        [Dependency]
        public EnvironmentStateController EnvironmentStateController { get; set; }

        [Dependency]
        public GameStateProvider GameStateProvider { get; set; }

        [Dependency]
        public ObjectSpawner ObjectSpawner { get; set; }

        [Dependency]
        public AdsController AdsController { get; set; }

        [Dependency]
        public UiController UiController { get; set; }

        [Dependency]
        public PrefabProviderProxy PrefabProviderProxy { get; set; }

        [Dependency]
        public ChestPrizeFactory ChestPrizeFactory { get; set; }

        [Dependency]
        public LevelController LevelController { get; set; }

        [Dependency]
        public AlbumStickerRandomizer AlbumStickerRandomizer { get; set; }

        [Dependency]
        public ActionsHandler ActionsHandler { get; set; }

        [Dependency]
        public ParametrHintController ParametrHintController { get; set; }

        [Dependency]
        public BaseStoreController BaseStoreController { get; set; }

        [Dependency]
        public ParametrHintController HintController { get; set; }
        #endregion

        ChestConfig _configChests;

        LevelsConfig _configLevels;

        /// <summary>
        /// Prize set currently on offer; for level chests it is the config entry, for random chests
        /// FillNonConsumabaleChesView replaces it with a freshly built ChestPrize.
        /// </summary>
        ChestPrize _currentLevelChest;

        /// <summary>
        /// Spawned chest in the scene; NextChest spawns a new one only while this is null.
        /// </summary>
        GameObject _chestGo;

        NavigationObject _navigationObject;

        /// <summary>
        /// Pending delayed call to NextChest; disposed before rescheduling so at most one delay is
        /// pending.
        /// </summary>
        IDisposable _chestTimer;

        /// <summary>
        /// Seconds the selection window stays open after a slot has been tapped.
        /// </summary>
        const float CloseTime = 6;

        ChestAdsOpenView _adsOpenView;

        /// <summary>
        /// Config of the random chest being shown, either the time chest or the currency chest.
        /// </summary>
        RandomChest _curentRandomCHest;
        /// <summary>
        /// Stat keys passed to stat events and to ChestPrizeFactory to tag where a prize came from.
        /// </summary>
        const string CurrencyChest = "Open_Chest";
        const string LevelChest = "Open_Chest_Level";
        const string ReturnChest = "Open_Chest_Return";
        /// <summary>
        /// Stat key for the chest currently open; set by ShowChest or ShowNonConsumableChestView
        /// before the window is filled.
        /// </summary>
        string _currentStatKey;

        SelectChestView _chestView;

        /// <summary>
        /// Reads saved state and configs, then subscribes; must be called after dependency
        /// injection has filled the properties above.
        /// </summary>
        public void Init()
        {
            _chestsParams = GameStateProvider.GameState.ItemsParams.ChestsParams;

            _configChests = ConfigProviderProxy.ConfigProvider.ChestConfig;
            _configLevels = ConfigProviderProxy.ConfigProvider.LevelsConfig;

            // Each level reward passes its level number to AddChest.
            LevelController
                .LvlRewardSubject
                .Subscribe(AddChest);
            EnvironmentStateController.ChangeEnviroment += EnviromentStateControllerOnChangeEnviroment;
        }

        /// <summary>
        /// Queues every configured chest whose Level equals the given level, and only when the
        /// levels config enables chests; if none match, nothing changes.
        /// </summary>
        public void AddChest(int level)
        {
            if (!_configLevels.GetChestsAndroid)
            {
                return;
            }
            var chests = _configChests
                .Chests
                .Where(x => x.Level == level)
                .ToList();

            if (chests.Any())
            {
                _chestsParams.AvailableChests.AddRange(chests);
                // Outside the playroom the chest only waits in the queue; the next environment
                // change triggers the delayed show.
                if (EnvironmentStateController.CurrentState == EnviromentEnum.Playroom)
                {
                    ShowNextChestDellay();
                }
            }
        }

        /// <summary>
        /// Any environment change reschedules; ShowNextChestDellay itself removes the chest when
        /// the new state is not the playroom.
        /// </summary>
        void EnviromentStateControllerOnChangeEnviroment(EnviromentEnum enviromentEnum)
        {
            ShowNextChestDellay();
        }

        /// <summary>
        /// Outside the playroom this destroys the current chest and cancels the timer; inside it
        /// restarts the delay before NextChest.
        /// </summary>
        public void ShowNextChestDellay()
        {
            if (EnvironmentStateController.CurrentState != EnviromentEnum.Playroom)
            {
                DestroyChest();
                return;
            }
            // Disposing first makes repeated calls restart the M1-second delay instead of stacking
            // several NextChest calls.
            _chestTimer?.Dispose();
            _chestTimer = Observable
                .ReturnUnit()
                .DelaySubscription(TimeSpan.FromSeconds(_configChests.M1))
                .Subscribe(unit => NextChest());
        }

        /// <summary>
        /// A queued level chest takes priority over random chests; if a chest is already spawned,
        /// nothing happens. Example: queue head has Id 5 and no chest is spawned, so the config
        /// chest with Id 5 becomes current.
        /// </summary>
        void NextChest()
        {
            var chest = _chestsParams.AvailableChests.FirstOrDefault();
            if (chest != null && _chestGo == null)
            {
                _currentLevelChest = _configChests.Chests.FirstOrDefault(x => x.Id == chest.Id);
                ShowChest();
            }
            else if (_chestGo == null)
            {
                // A time chest is offered while the saved time chest list has entries; otherwise
                // the currency chest.
                _curentRandomCHest = AvailableTimeChest.Any() ? TimeChest : NonConsumableChest;
                ShowRandomChest();
            }
        }
        /// <summary>
        /// Cancels the pending timer and removes the spawned chest, unhooking the window handler
        /// before destroying it.
        /// </summary>
        public void DestroyChest()
        {
            _chestTimer?.Dispose();
            if (_chestGo != null)
            {
                _navigationObject.WndowShow -= OnWndowShow;
                Destroy(_chestGo);
            }
        }

        /// <summary>
        /// Level chest path: no target window is set, so tapping opens the selection window
        /// directly through ShowChestView.
        /// </summary>
        void ShowChest()
        {
            _currentStatKey = LevelChest;
            var go = ObjectSpawner.SpawnChest(SelectModel(), null);
            _navigationObject = go.GetComponent<NavigationObject>();
            _navigationObject.ResetTargetWindow(null);
            _navigationObject.AddListener(ShowChestView);
            var chestAnim = go.GetComponent<ChestAnimationController>();
            chestAnim.ChestAppear();
            ShakeChest(chestAnim);
            _chestGo = go;
        }

        /// <summary>
        /// Excludes the previous model, so with two or more models two consecutive chests never
        /// share a model.
        /// </summary>
        GameObject SelectModel()
        {
            var model = _chestModels
                .Where(x => x != _privModel)
                .RandomElement();
            _privModel = model;
            return model;
        }

        /// <summary>
        /// Repeat resubscribes to the one-shot timer each time it completes, giving a shake every
        /// M2 seconds; AddTo ties the subscription to the chest so destroying the chest stops the
        /// shaking.
        /// </summary>
        void ShakeChest(ChestAnimationController chestController)
        {
            Observable
                .Repeat(Observable.Timer(TimeSpan.FromSeconds(_configChests.M2)))
                .Subscribe(l => { chestController.ChestShake(); })
                .AddTo(chestController);
        }

        /// <summary>
        /// Random chests appear only from level 2 upward. SetChestObject first sets
        /// _currentLevelChest so its GameObject can be carried into the built prize set later.
        /// </summary>
        void ShowRandomChest()
        {
            if (GameStateProvider.CurrentLevel < 2)
            {
                return;
            }
            SetChestObject();

            var model = SelectModel();
            var go = ObjectSpawner.SpawnChest(model, null);
            var chestAnim = go.GetComponent<ChestAnimationController>();
            chestAnim.ChestAppear();
            ShakeChest(chestAnim);
            _navigationObject = go.GetComponent<NavigationObject>();
            // A time chest opens the selection window for free; a currency chest first shows the
            // purchase window, wired up in OnWndowShowRandomCHest.
            if (_curentRandomCHest is TimeChest)
            {
                _navigationObject.ResetTargetWindow(null);
                _navigationObject.AddListener(() =>
                {
                    ShowNonConsumableChestView(true, false);
                });
            }
            else
            {
                _navigationObject.ResetTargetWindow(PrefabProviderProxy.PrefabProvider.OpenChestCurrencyWindow.GetComponent<Window>());
                _navigationObject.WndowShow += OnWndowShowRandomCHest;
            }
            _chestGo = go;
        }
        /// <summary>
        /// Hooks the ad button of an ad-open window so pressing it shows an ad through ShowAds.
        /// </summary>
        void OnWndowShow(GameObject go)
        {
            _adsOpenView = go.GetComponent<ChestAdsOpenView>();
            _adsOpenView.Button.onClick.AddListener(ShowAds);
        }

        /// <summary>
        /// Sets the price label and buy button of the purchase window. Buy returns a result; on
        /// success the window closes and the selection window opens at once. The callback given to
        /// Buy does the same and also sends a hard-to-soft event.
        /// </summary>
        public void OnWndowShowRandomCHest(GameObject go)
        {
            Action closeAction = () => { go.GetComponent<Window>().Hide(); };
            var currView = go.GetComponent<ChestCurencyOpenView>();
            currView.Loc.Localize(_curentRandomCHest.CurrencyCount.ToString());
            currView.BuyButton.onClick.AddListener(() =>
            {
                var result = BaseStoreController.DefaultStore.Buy(new Purchase(_curentRandomCHest.CurrencyCount,
                    _curentRandomCHest.Currencies), () =>
                {
                    StatSender.SendEvent(GameEvents.Hard_to_Soft, new StatEvent(CurrencyChest));
                    ShowNonConsumableChestView(true, false);
                    closeAction();
                });

                if (!result.Succed)
                {
                    return;
                }
                StatSender.SendEvent(GameEvents.Soft_Spend, new StatEvent(CurrencyChest));
                closeAction();
                ShowNonConsumableChestView(true, false);
            });

            // The currency icon follows the currency chest config, switching between the hard and
            // soft icons.
            switch (NonConsumableChest.Currencies)
            {
                case Currencies.Hard:
                    currView.Hard.SetActive(true);
                    currView.Soft.SetActive(false);
                    break;
                case Currencies.Soft:
                    currView.Hard.SetActive(false);
                    currView.Soft.SetActive(true);
                    break;
            }
        }

        /// <summary>
        /// Shortcuts to the two random chest configs.
        /// </summary>
        RandomChest NonConsumableChest => _configChests.RandomChest;
        RandomChest TimeChest => _configChests.TimeChest;

        /// <summary>
        /// Undoes what the show methods set: re-enables hint bubbles, returns to 2D UI mode and
        /// restarts the hint timer.
        /// </summary>
        void OnClose()
        {
            HintController.CanShowBubbleCommon = true;
            UiController.UiMode2D();
            ParametrHintController.RestartTimer();
        }

        /// <summary>
        /// Subscribes before showing so the success event reaches OnSucced.
        /// </summary>
        void ShowAds()
        {
            AdsController.Succed += OnSucced;
            AdsController.ShowBanner();
        }

        /// <summary>
        /// Unsubscribes through the ad that fired, so one success opens the window once; the ad
        /// window is hidden before the chest window opens.
        /// </summary>
        void OnSucced(IAds ads)
        {
            ads.Succed -= OnSucced;
            _adsOpenView.GetComponent<StandartWindow>().Hide();
            ShowChestView();
        }

        /// <summary>
        /// Level chest window: hint bubbles and the hint timer pause, and CanHide is false so the
        /// window closes only through its own flow, with OnClose restoring state.
        /// </summary>
        void ShowChestView()
        {
            HintController.CanShowBubbleCommon = false;
            var prefab = PrefabProviderProxy.PrefabProvider.OpenChestWindow.GetComponent<SelectChestView>();
            ParametrHintController.StopTimer();
            _chestView = UiController.ShowWindow(prefab, new ShowParams
            {
                Render3D = true,
                BlockNewLevelShow = true,
                BlockGrade = true
            });
            var window = _chestView.GetComponent<StandartWindow>();
            window.CanHide = false;
            window.Close += OnClose;
            FillChestsViews(_chestView);
        }

        /// <summary>
        /// hideClose hides the close button until a slot is tapped, when the tap handler shows it
        /// again; returnChest picks the return stat key over the currency one.
        /// </summary>
        public void ShowNonConsumableChestView(bool hideClose, bool returnChest)
        {
            HintController.CanShowBubbleCommon = false;
            _currentStatKey = returnChest ? ReturnChest : CurrencyChest;
            var prefab = PrefabProviderProxy.PrefabProvider.OpenChestWindow.GetComponent<SelectChestView>();
            ParametrHintController.StopTimer();
            _chestView = UiController.ShowWindow(prefab, new ShowParams
            {
                Render3D = true,
                BlockNewLevelShow = true,
                BlockGrade = true
            });
            var window = _chestView.GetComponent<StandartWindow>();
            window.CanHide = false;
            window.Close += OnClose;
            FillNonConsumabaleChesView(_chestView);
            _chestView.Button.gameObject.SetActive(!hideClose);
        }

        /// <summary>
        /// Builds one prize set from the random chest config: an eatable, soft and hard currency, a
        /// sticker and a sticker pack sharing that eatable, and picks the prize by a weighted roll
        /// over their chances.
        /// </summary>
        void FillNonConsumabaleChesView(SelectChestView view)

        {
            if (_currentLevelChest == null)
            {
                SetChestObject();
            }
            var chestViews = view.ChestViewItems;

            // Copy of the slots that FillAfterClick consumes as it assigns items; the view's own
            // list stays intact.
            var freeChestView = new List<ChestViewItem>(chestViews);

            var eat = SelectEat();

            var eatableItem = new EatableItem
            {
                Id = eat.Id,
                Sprite = eat.Sprite
            };
            var currencySOftItem = new CurrencyItem
            {
                Currency = Currencies.Soft,
                CurrencyValue = _curentRandomCHest.SoftCount,
                Sprite = _curentRandomCHest.Soft
            };
            var currencyHardItem = new CurrencyItem
            {
                Currency = Currencies.Hard,
                CurrencyValue = _curentRandomCHest.HardCount,
                Sprite = _curentRandomCHest.Hard
            };
            var stickerItem = new StickerItem
            {
                Eat = eatableItem,
                Sprite = _curentRandomCHest.Sticker
            };
            var stickerPackItem = new StickerPackItem
            {
                Eat = eatableItem,
                Sprite = _curentRandomCHest.StickerPacK
            };

            var itemsDict = new Dictionary<ChestItem, float>
            {
                {eatableItem, _curentRandomCHest.EatChance},
                {currencySOftItem, _curentRandomCHest.SoftChance},
                {currencyHardItem, _curentRandomCHest.HardChance},
                {stickerItem, _curentRandomCHest.StickerChance},
                {stickerPackItem, _curentRandomCHest.StickerPackChance}
            };

            // The int overload excludes the upper bound, so the roll is 0 to 99.
            var randomValue = Random.Range(0, 100);

            // Chances sorted ascending form cumulative bands. Example: chances 10, 15, 20, 25, 30
            // and roll 30: 30 is at least 25 and below 45, so the third item, chance 20, wins.
            var itemsList = itemsDict.OrderBy(x => x.Value).ToList();

            ChestItem prizeItem = null;
            if (randomValue < itemsList[0].Value)
            {
                prizeItem = itemsList[0].Key;
            }
            if (randomValue >= itemsList[0].Value)
            {
                if (randomValue < itemsList[0].Value + itemsList[1].Value)
                {
                    prizeItem = itemsList[1].Key;
                }
            }
            if (randomValue >= itemsList[0].Value + itemsList[1].Value)
            {
                if (randomValue < itemsList[0].Value + itemsList[1].Value + itemsList[2].Value)
                {
                    prizeItem = itemsList[2].Key;
                }
            }
            if (randomValue >= itemsList[0].Value + itemsList[1].Value + itemsList[2].Value)
            {
                if (randomValue < itemsList[0].Value + itemsList[1].Value + itemsList[2].Value + itemsList[3].Value)
                {
                    prizeItem = itemsList[3].Key;
                }
            }
            if (randomValue >= itemsList[0].Value + itemsList[1].Value + itemsList[2].Value + itemsList[3].Value)
            {
                if (randomValue < itemsList[0].Value + itemsList[1].Value + itemsList[2].Value + itemsList[3].Value + itemsList[4].Value)
                {
                    prizeItem = itemsList[4].Key;
                }
            }

            // Marks the winner so it can be told apart from the filler items shown in the other
            // slots.
            prizeItem.Prize = true;

            var currItem = new ChestPrize
            {
                Currencies = new List<CurrencyItem>
                {
                    currencySOftItem,
                    currencyHardItem
                },
                Eatable = new List<EatableItem>
                {
                    eatableItem
                },
                Stickers = new List<StickerItem>
                {
                    stickerItem
                },
                StickerPacks = new List<StickerPackItem>
                {
                    stickerPackItem
                }
            };
            // Keeps the GameObject of the config chest chosen by SetChestObject on the new prize
            // set.
            currItem.GameObject = _currentLevelChest.GameObject;
            _currentLevelChest = currItem;

            // Spawns one tappable chest per slot using the model chosen for the chest in the
            // scene.
            foreach (var chestView in view.ChestViewItems)
            {
                if (_currentLevelChest == null)
                {
                    SetChestObject();
                }
                var go = ObjectSpawner.SpawnChest(_privModel, chestView.Position);
                var navigationObject = go.GetComponent<NavigationObject>();
                navigationObject.ResetTargetWindow(null);

                // A tap reveals the prize in this slot, starts the auto-close timer and shows the
                // close button.
                navigationObject.AddListener(() =>
                {
                    FillAfterClick(go, chestView, freeChestView, prizeItem, _curentRandomCHest);
                    HidebyTimer(view);
                    view.Button.gameObject.SetActive(true);
                });
            }
        }

        /// <summary>
        /// Picks a random food from the stores already unlocked plus the next one to unlock,
        /// skipping store buttons, potions and tutorial items. Example: current level 3, stores
        /// unlocking at 1, 3, 5, 7 yields stores 1, 3 and 5.
        /// </summary>
        Eatable SelectEat()
        {
            var alreadyOpenStores = Stores
                .Where(x => x.UnlockLevel <= GameStateProvider.CurrentLevel)
                .ToList();

            var closedStore = Stores
                .Where(x => x.UnlockLevel > GameStateProvider.CurrentLevel)
                .OrderBy(x => x.UnlockLevel)
                .FirstOrDefault();

            if (closedStore != null )
            {
                alreadyOpenStores.Add(closedStore);
            }

            var eatablesList = alreadyOpenStores
                .SelectMany(x => x.StoreProducts);

            return eatablesList.Where(x => !x.IsStoreButton 
                                              && x.Potion == PotionEnum.None
                                              && !x.TutorItem)
                .RandomElement();
        }

        List<FoodStoreSettings> Stores => ConfigProviderProxy.ConfigProvider.EatConfig.FoodStores;

        List<TimeChest> AvailableTimeChest => GameStateProvider.GameState.ItemsParams.ChestsParams.AvailableTimeChest;

        /// <summary>
        /// Hides the window CloseTime seconds after a tap; AddTo disposes the timer if the view
        /// goes away first.
        /// </summary>
        static void HidebyTimer(SelectChestView view)
        {
            Observable
                .Timer(TimeSpan.FromSeconds(CloseTime))
                .Subscribe(l =>
                {
                    view.GetComponent<StandartWindow>().Hide();
                })
                .AddTo(view);
        }

        /// <summary>
        /// Level 1 is treated as level 2; the last config chest for that level is used, and Last
        /// throws when none matches, so the config needs a chest per level reached.
        /// </summary>
        void SetChestObject()
        {
            var chestLevel = GameStateProvider.CurrentLevel == 1 ? 2 : GameStateProvider.CurrentLevel;
            _currentLevelChest = ConfigProviderProxy.ConfigProvider.ChestConfig.Chests.Last(
                x => x.Level == chestLevel);
        }
        
        /// <summary>
        /// Level chest window: the item flagged as prize wins, and if none is flagged a random item
        /// from the set is chosen.
        /// </summary>
        void FillChestsViews(SelectChestView view)
        {
            var chestViews = view.ChestViewItems;

            var freeChestView = new List<ChestViewItem>(chestViews);

            var prizeItem = _currentLevelChest
                                .AllItems
                                .FirstOrDefault(x => x.Prize)
                            ?? _currentLevelChest.AllItems.RandomElement();

            foreach (var chestView in view.ChestViewItems)
            {
                var go = ObjectSpawner.SpawnChest(_privModel, chestView.Position);
                var navigationObject = go.GetComponent<NavigationObject>();
                navigationObject.ResetTargetWindow(null);

                navigationObject.AddListener(() =>
                {
                    FillAfterClick(go, chestView, freeChestView, prizeItem);
                    HidebyTimer(view);
                    view.Button.gameObject.SetActive(true);
                });
            }
        }

        /// <summary>
        /// Reveals the prize in the tapped slot and fills the others. The slot index is read before
        /// the slot is removed from the free list, since the index picks the animator trigger.
        /// </summary>
        void FillAfterClick(GameObject chest, ChestViewItem prizeView, List<ChestViewItem> chestViews,ChestItem prizeItem, RandomChest chesType = null)
        {
            var prizeIndex = chestViews.IndexOf(prizeView);

            var key = _animatorKeys[prizeIndex];

            _chestView.ChestOpenAnimator.SetTrigger(key);

            var chestController = chest.GetComponent<ChestAnimationController>();
            chestController.ChestOpen();
            ActionsHandler.Subject.OnNext(ActionEnum.ChestUnpack);
            // Blocks further taps on every slot so only one chest opens per window.
            chestViews.ForEach(x =>
            {
                x.NavigationObject.BlockClick = true;
            });

            // When the album is complete, a sticker prize is swapped for its eatable.
            var stickerItem = prizeItem as StickerItem;
            if (stickerItem != null && AlbumStickerRandomizer.IsAlbumComplete())
            {
                prizeItem = stickerItem.Eat;
            }

            chestViews.Remove(prizeView);
            FillPrizeItem(prizeView, prizeItem);
            SetRightSprite(prizeView, prizeItem);

            // Remaining slots are filled in this order: eatables, currencies, stickers, sticker
            // packs; the prize is skipped so it is not shown twice.
            FillRemainView(_currentLevelChest.Eatable, chestViews, prizeItem);
            FillRemainView(_currentLevelChest.Currencies, chestViews, prizeItem);
            FillRemainView(_currentLevelChest.Stickers, chestViews, prizeItem);
            FillRemainView(_currentLevelChest.StickerPacks, chestViews, prizeItem);

            // Grants the prize, then drops the matching queued chest by Id, removes the scene
            // chest and schedules the next one.
            ChestPrizeFactory.Handle(prizeItem, _currentStatKey);

            var chestPrize = _chestsParams.AvailableChests.FirstOrDefault(x => x.Id == _currentLevelChest.Id);

            _chestsParams.AvailableChests.Remove(chestPrize);

            DestroyChest();
            ShowNextChestDellay();

            // A time chest spends the first saved time chest entry.
            if (chesType is TimeChest)
            {
                var timeChest = AvailableTimeChest.First();
                AvailableTimeChest.Remove(timeChest);
            }
        }

        /// <summary>
        /// Currency prizes show their icon and count, each fading in over half a second; other
        /// prizes show their image at once, since the fade duration is zero.
        /// </summary>
        static void SetRightSprite(ChestViewItem prizeView, ChestItem prizeItem)
        {
            var currencyItem = prizeItem as CurrencyItem;
            if (currencyItem != null)
            {
                prizeView.CurrencyImage.gameObject.SetActive(true);
                prizeView.CurrencyImage.DOFade(1,0.5f);
                prizeView.CurrencyCount.text = currencyItem.CurrencyValue.ToString();
                prizeView.CurrencyCount.DOFade(1, 0.5f);
            }
            else
            {
                prizeView.Image.gameObject.SetActive(true);
                prizeView.Image.DOFade(1, 0);
            }
        }

        /// <summary>
        /// Each lookup yields either prizeItem itself or null, and FillItem ignores null, so the
        /// slot ends up showing prizeItem; the final call covers a prize found in none of the
        /// lists.
        /// </summary>
        void FillPrizeItem(ChestViewItem prizeView, ChestItem prizeItem)
        {
            var eat = _currentLevelChest.Eatable.FirstOrDefault(x => x == prizeItem);
            var currency = _currentLevelChest.Currencies.FirstOrDefault(x => x == prizeItem);
            var sticker = _currentLevelChest.Stickers.FirstOrDefault(x => x == prizeItem);
            var stickerPack = _currentLevelChest.StickerPacks.FirstOrDefault(x => x == prizeItem);

            FillItem(eat,prizeView);
            FillItem(currency, prizeView);
            FillItem(sticker, prizeView);
            FillItem(stickerPack, prizeView);
            FillItem(prizeItem, prizeView);
        }

        /// <summary>
        /// Assigns items to free slots in order; a skipped item leaves the slot free for the next
        /// one, and the method stops once no free slot remains.
        /// </summary>
        void FillRemainView<T>(List<T> items, List<ChestViewItem> freeChestViews, ChestItem prize) where T : ChestItem
        {
            foreach (var item in items)
            {
                if (!freeChestViews.Any())
                {
                    return;
                }

                var view = freeChestViews.First();

                var result = FillItem(item, view, prize);

                if (result)
                {
                    freeChestViews.Remove(view);
                }
            }
        }

        /// <summary>
        /// Returns false without touching the view for a null item or for the prize itself, so
        /// callers keep that slot free.
        /// </summary>
        bool FillItem<T>(T item, ChestViewItem view, ChestItem prize = null) where T : ChestItem
        {
            if (item == null)
            {
                return false;
            }

            if (prize != null && item == prize)
            {
                return false;
            }
            var currency = item as CurrencyItem;
            if (currency != null)
            {
                view.CurrencyImage.sprite = item.Sprite;
                view.CurrencyCount.text = currency.CurrencyValue.ToString();
            }
            else
            {
                view.Image.sprite = item.Sprite;
            }
            SetRightSprite(view, item);
            return true;
        }

        /// <summary>
        /// Plays the given sound directly on request.
        /// </summary>
        public void PlaySound(Sound sound)
        {
            sound.Play();
        }
    }
}
