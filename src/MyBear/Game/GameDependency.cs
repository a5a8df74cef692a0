using MyBear;
using MyBear.Album;
using MyBear.Animation.Character;
using MyBear.Audio;
using MyBear.Character;
using MyBear.Character.Actions;
using MyBear.Character.Customization;
using MyBear.Chests;
using MyBear.Consumable;
using MyBear.Controllers;
using MyBear.Controllers.Advertisement;
using MyBear.Controllers.Bathroom;
using MyBear.Controllers.Replay;
using MyBear.Currency;
using MyBear.Environment;
using MyBear.Environment.Kitchen;
using MyBear.FastUsage;
using MyBear.GameState;
using MyBear.GettingLevel;
using MyBear.Hints;
using MyBear.Inap;
using MyBear.ItemViewers;
using MyBear.Map;
using MyBear.Minigames;
using MyBear.NewItems;
using MyBear.Purchases;
using MyBear.Runner;
using MyBear.Sleeping;
using MyBear.Spawner;
using MyBear.Store;
using MyBear.Storer;
using MyBear.Stat;
using MyBear.TimeUtils;
using MyBear.UI;
using MyBear.Ui;
using MyBear.UI.View;
using MyBear.Upgrades;
using Rewards;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UserRating;

namespace MyBear.Game
{
	public class GameDependency : MonoBehaviour
	{
	    private SceneObjectBuilder _container;

	    public void Awake()
        {
            DontDestroyOnLoad(gameObject);

            _container = new SceneObjectBuilder();
            _container.RegisterSceneObject<GameManager>("GameManager", null);
            _container.RegisterSceneObject<UiController>("UiController", null);
            _container.RegisterSceneObject<PrefabProviderProxy>("PrefabProvider", null);
            _container.RegisterSceneObject<ConfigProviderProxy>("ConfigProvider", null);
            _container.RegisterSceneObject<SimpleVoiceListener>("VoiceListener", null);
            _container.RegisterSceneObject<TimeParamsController>("TimeProvider", null);
            _container.RegisterSceneObject<TimeUpgradeController>("TimeProvider", null);
	        _container.RegisterSceneObject<DRARITEC.TimeManagement.TimerUpdater>("TimeUpdater", null);
            _container.RegisterSceneObject<LevelController>("LevelController", null);
            _container.RegisterSceneObject<GettingLevelController>("LevelController", null);
            _container.RegisterSceneObject<EnviromentUpgradeController>("EnviromentUpgradeController", null);
            _container.RegisterSceneObject<EnvironmentStateController>("EnvironmentStateController", null);
            _container.RegisterSceneObject<FastUsageController>("FastUsageController", null);
            _container.RegisterSceneObject<ObjectSpawner>("ObjectSpawner", null);
            _container.RegisterSceneObject<BedroomLamp>("BedroomLamp", null);
            _container.RegisterSceneObject<CustomizationItemSelector>("Kesha_customization", null);
            _container.RegisterSceneObject<ChestController>("ChestController", null);
            _container.RegisterSceneObject<SleepingController>("SleepingController", null);
            _container.RegisterSceneObject<global::Animation.Character.AgeController>("AgeController", null);
            _container.RegisterSceneObject<FingerFollowController>("FingerFollowController", null);
            _container.RegisterSceneObject<DirtyController>("DirtyController", null);
            _container.RegisterSceneObject<TableController>("TableController", null);
            _container.RegisterSceneObject<ParametrHintController>("ParametrHintController", null);
            _container.RegisterSceneObject<EditNameController>("EditNameController", null);
            _container.RegisterSceneObject<InappController>("GameManager", null);
            _container.RegisterSceneObject<BathroomController>("BathroomController", null);
            _container.RegisterSceneObject<SimpleVoiceListener>("VoiceListener", null);
            _container.RegisterSceneObject<TimeChestController>("TimeChestController", null);
            _container.RegisterSceneObject<NewGradeEffectHandler>("NewGradeEffectHandler", null);
	        _container.RegisterSceneObject<DRARITEC.Paralax.ParalaxValueController>("ParalaxController", null);
            _container.RegisterSceneObject<Tutorial.GameTutorialController>("TutorialController", null);
            _container.RegisterSceneObject<GameController>("GameController", null);
            _container.RegisterSceneObject<BearRunnerController>("BearRunnerController", null);
            _container.RegisterSceneObject<Labyrinth>("Labyrinth", null);
            _container.RegisterSceneObject<DRARITEC.Audio.PlayList>("PlaylistController", null);
	        _container.RegisterSceneObject<AppRatingController>("AppRatingController", null);
            _container.RegisterSceneObject<AdsController>("AdsController", null);
            _container.RegisterSceneObject<MainInterfaceView>("MainInterface_WIN0012", null);
            _container.RegisterSceneObject<LabyrinthController>("LabyrinthGame(Clone)", null);
            _container.RegisterSceneObject<MarketControllerProvider>("MarketControllerProvider", null);
	        _container.RegisterSceneObject<DRARITEC.MyBear.Movie.MovieController>("MovieController", null);
            _container.RegisterSceneObject<ReplayKitController>("ReplayKitController", null);
            _container.RegisterSceneObject<SaveController>("SaveController", null);

	        _container.RegisterSingleton<PurchasesSucceedController>();
            _container.RegisterSingleton<DRARITEC.TimeManagement.CurrentTimeProvider>();
            _container.RegisterSingleton<DRARITEC.TimeManagement.RuntimeTimer>();
            _container.RegisterSingleton<GameStateProvider>();
            _container.RegisterSingleton<ActionsHandler>();
            _container.RegisterSingleton<BaseStoreController>();
            _container.RegisterSingleton<StateHintController>();
            _container.RegisterSingleton<NotEnoughCurrencyController>();
            _container.RegisterSingleton<BlockHandler.LevelBlockHandler>();
            _container.RegisterSingleton<Prize.ChestPrizeFactory>();
            _container.RegisterSingleton<CurrencyStock>();
            _container.RegisterSingleton<RewardFactory>();
            _container.RegisterSingleton<AlbumItemBlocker>();
            _container.RegisterSingleton<HardStoreController>();
            _container.RegisterSingleton<ConsumableFactory>();
            _container.RegisterSingleton<AlbumStickerRandomizer>();
            _container.RegisterSingleton<ItemViewer>();
            _container.RegisterSingleton<MapController>();
            _container.RegisterSingleton<StartLogoController>();
            _container.RegisterSingleton<MessageWindowController>();
            _container.RegisterSingleton<NewItemsCounter>();
            _container.RegisterSingleton<LoadSceneController>();
            _container.RegisterSingleton<MinigameLauncher>();
            _container.RegisterSingleton<global::Minigames.MinigameFatigueHandler>();
            _container.RegisterSingleton<PlayroomConsoleController>();
            _container.RegisterSingleton<DayNightShaderController>();
            _container.RegisterSingleton<PurchasesSucceedController>();
            _container.RegisterSingleton<PurchaseOfferControllerStandard>();
            _container.RegisterSingleton<DefferedOffer.DefferredOfferController>();

            _container.RegisterType<IBackgroundTimeProvider, UniversalTImeProvider>();

#if UNITY_EDITOR
            Debug.Log("Using defalt touches");
            _container.RegisterType<DRARITEC.Puzzle.UserInput.Eng.ITouchProvider, DRARITEC.Puzzle.UserInput.Eng.DefaultTouchProvider>();
            _container.RegisterSingleton<ILabyrinthControl, KeyboardLabyrinthControl>();
#else
            Debug.Log("Using native touches");
            _container.RegisterSingleton<DRARITEC.Puzzle.UserInput.Eng.ITouchProvider, DRARITEC.Puzzle.UserInput.Eng.UnityTouchProvider>();
            _container.RegisterSingleton<ILabyrinthControl, TouchLabyrinthControl>();
#endif

            _container.RegisterSingleton<DRARITEC.Puzzle.UserInput.Eng.IInputController, DRARITEC.Puzzle.UserInput.Eng.InputController>();
        }
    }
}
