/*
 * Boots the scene's game systems. Awake loads game state, prepares purchase handling, then
 * restores each non-consumable purchase the store reports as owned. Start calls Init, which on
 * first launch (no "Movie" preference key) hides the UI and plays the intro movie, deferring the
 * rest to its callback. InitAfterMovie starts the tutorial, registers six character parameters
 * with ActionsHandler and initializes the controllers in a fixed order, ending with
 * EnvironmentStateController, which applies the starting room. Timed parameter decay,
 * FastUsageController and the hint controllers start only through InitAfterTutorComplete.
 */
using MyBear.Animation.Character;
using MyBear.Animation;
using MyBear.GameState;
using MyBear.Chests;
using MyBear.Character.Actions;
using MyBear.Config;
using MyBear.Eat;
using MyBear.Environment;
using MyBear.GettingLevel;
using MyBear.Purchases;
using MyBear.Storer;
using MyBear.TimeUtils;
using MyBear.Stat;
using MyBear.UI;
using MyBear.UI.View;
using MyBear.Ui;
using Rewards;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using MyBear.Inap;
using System.Collections.Generic;
using MyBear.Audio;
using MyBear.Map;
using Tutorial;
using UniRx;
using MyBear.Controllers.Bathroom;
using MyBear.Enums;
using MyBear.Character;
using MyBear.Environment.Kitchen;
using MyBear.Extension;
using MyBear.FastUsage;
using DRARITEC.MyBear.Movie;
using MyBear.Hints;
using MyBear.ItemViewers;
using MyBear.Sleeping;
using MyBear.Upgrades;
using MyBear.DefferedOffer;
using DRARITEC.IAP;
using MyBear.Consumable;
using Animation.Character;

namespace MyBear
{
	public class GameController : SceneObject
	{
		[Dependency] public ActionsHandler ActionsHandler { get; set; }
		[Dependency] public GameStateProvider GameStateProvider { get; set; }
		[Dependency] public TimeParamsController TimeParamsController { get; set; }
		[Dependency] public ConfigProviderProxy ConfigProvider { get; set; }
		[Dependency] public BaseStoreController BaseStoreController { get; set; }
		[Dependency] public StateHintController StateHintController { get; set; }
		[Dependency] public LevelController LevelController { get; set; }
		[Dependency] public ChestController ChestController { get; set; }
		[Dependency] public AgeController AgeController { get; set; }
		[Dependency] public SleepingController SleepingController { get; set; }
		[Dependency] public EnvironmentStateController EnvironmentStateController { get; set; }
		[Dependency] public FingerFollowController FingerFollowController { get; set; }
		[Dependency] public DirtyController DirtyController { get; set; }
		[Dependency] public BathroomController BathroomController { get; set; }
		[Dependency] public FastUsageController FastUsageController { get; set; }
		[Dependency] public EnviromentUpgradeController EnviromentUpgradeController { get; set; }
		[Dependency] public TableController TableController { get; set; }
        [Dependency] public ParametrHintController ParametrHintController { get; set; }
        [Dependency] public ItemViewer ItemViewer { get; set; }
        [Dependency] public SimpleVoiceListener SimpleVoiceListener { get; set; }
        [Dependency] public TimeUpgradeController TimeUpgradeController { get; set; }
        [Dependency] public GettingLevelController GettingLevelController { get; set; }
        [Dependency] public GameTutorialController GameTutorialController { get; set; }
        [Dependency] public UiController UiController { get; set; }
        [Dependency] public TimeChestController TimeChestController { get; set; }
        [Dependency] public MovieController MovieController { get; set; }
        [Dependency] public ConfigProviderProxy ConfigProviderProxy { get; set; }
        [Dependency] public InappController InappController { get; set; }
        [Dependency] public PurchasesSucceedController PurchasesSucceedController { get; set; }
        [Dependency] public DefferredOfferController DefferredOfferController { get; set; }

        /// <summary>
        /// Unity runs Start after Awake, so game state and restored purchases are ready before
        /// Init.
        /// </summary>
        private void Start()
        {
            Init();
        }

        public override void Awake()
        {
            base.Awake();
            // Loaded first, because the properties below and the controllers started later read
            // GameStateProvider.GameState.
            GameStateProvider.Init();

            // Must be ready before CheckPurchases calls OnPurchaseRestored on it.
            PurchasesSucceedController.Init();
            
            CheckPurchases();
        }

        private void Init()
        {
            // Only the presence of the key is checked. This class never writes it.
            if (!PlayerPrefs.HasKey("Movie"))
            {
                UiController.HideAll();
                // All further setup waits for the movie's completion callback.
                MovieController.ShowMovie(InitAfterMovie);
            }
            else
            {
                InitAfterMovie();
            }
        }

        private void CheckPurchases()
        {
            List<MyBear.Config.Purchases.Purchase> allPurchases = ConfigProviderProxy.ConfigProvider.ConfigPurchases.Purchases;
            
            foreach (var purchase in allPurchases)
            {
                // Consumables are skipped. Because this runs on every Awake, the restore handler
                // is called on each launch for every owned non-consumable.
                if (purchase.productType == ProductType.NonConsumable &&
                    InappController.IsPurchased(purchase.Id))
                {
                    PurchasesSucceedController.OnPurchaseRestored(purchase);
                }
            }
        }

        private void InitAfterMovie()
        {
            GameTutorialController.Init();

            // When the tutorial is already done, the timer parameters are registered before the
            // ActionsHandler registrations below.
            if (TutorComplete)
            {
                InitAfterTutorComplete();
            }

            // These six parameters are registered with ActionsHandler whether or not the tutorial
            // is complete.
            ActionsHandler.RegisterParametr(CharacterParams.Happiness);
            ActionsHandler.RegisterParametr(CharacterParams.Fatigue);
            ActionsHandler.RegisterParametr(CharacterParams.Hunger);
            ActionsHandler.RegisterParametr(CharacterParams.Purity);
            ActionsHandler.RegisterParametr(CharacterParams.PurityFace);
            ActionsHandler.RegisterParametr(CharacterParams.Experience);
            ActionsHandler.Start();

            // The food store set up here is what FastUsageController buys potions through.
            BaseStoreController.Init(GameStateProvider.GameState);
            EnviromentUpgradeController.Init();
            SleepingController.Init();
            FingerFollowController.Init();
            ParametrHintController.Init();
            TableController.Init();
            SimpleVoiceListener.Init();
            ChestController.Init();
            AgeController.Init();
            GettingLevelController.Init();
            TimeChestController.Init();
            LevelController.Init();
            TimeUpgradeController.Init();
            ItemViewer.Init();
            BathroomController.Init();
            // Last in order, so every controller above is initialized before the first room
            // change. FastUsageController receives that event only if InitAfterTutorComplete has
            // already subscribed it.
            EnvironmentStateController.Init();
        }

        /// <summary>
        /// Public. In this class it is called only from InitAfterMovie when the tutorial flag is
        /// already set.
        /// </summary>
        public void InitAfterTutorComplete()
        {
            TimeParamsController.RegisterParametr(CharacterParams.Happiness);
            TimeParamsController.RegisterParametr(CharacterParams.Fatigue);
            TimeParamsController.RegisterParametr(CharacterParams.Hunger);
            TimeParamsController.RegisterParametr(CharacterParams.Purity);
            TimeParamsController.RegisterParametr(CharacterParams.PurityFace);
            TimeParamsController.RegisterParametr(CharacterParams.Experience);
            DefferredOfferController.Init();
            // The timer starts only after all six parameters are registered.
            TimeParamsController.StartTimer();
            FastUsageController.Init();
            ParametrHintController.InitAfterTutor();
            StateHintController.Init();

            // Assumes MainInterfaceGo carries a MainInterfaceView.
            UiController.MainInterfaceGo.GetComponent<MainInterfaceView>().SetSoundToggle();
        }

        private CharacterParams CharacterParams
        {
            get
            {
                return GameStateProvider.GameState.CharacterParams;
            }
        }

        private bool TutorComplete
        {
            get
            {
                return GameStateProvider.GameState.TuttorialComplete;
            }
        }
    }
}
