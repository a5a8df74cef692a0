/*
 * Bundles the configuration objects the game reads into one ScriptableObject asset, so code
 * holding a ConfigProvider, such as BaseStore, reaches each config through a public field. The
 * fields hold no logic; Unity serializes them, they are filled by dragging config assets onto them
 * in the inspector, and a field left empty stays null for whoever reads it.
 */
using Config.Minigames.Birds;
using Config.Minigames.Labyrinth;
using Config.MyBearConfig;
using Config.MyBearConfig.Animation;
using Config.MyBearConfig.Bathroom;
using Config.MyBearConfig.Coins;
using Config.MyBearConfig.DefferredOffer;
using Config.MyBearConfig.Notification;
using UnityEngine;
using Config.MyBearConfig.Chest;
using Config.MyBearConfig.CurencyStock;
using Config.MyBearConfig.Enviroment;
using Config.MyBearConfig.GameTutorial;
using Config.MyBearConfig.HardStore;
using Config.MyBearConfig.Hints;
using Config.MyBearConfig.InteractiveBird;
using Config.MyBearConfig.TimeReward;
using Config.MyBearConfig.StartLogo;
using Config.MyBearConfig.Upgardes;
using MyBear.Character.Customization;
using MyBear.Config;
using MyBear.Config.Album;
using MyBear.Config.DayNight;
using MyBear.Config.Memory;
using MyBear.Config.Minigames;
using MyBear.Config.Purchases;
using MyBear.ItemViewers;
using RateAppConfig = Config.MyBearConfig.RateApp.RateAppConfig;

// Прокси для настроек, который сконфигурирован в инспекторе
namespace MyBear.ScriptableObjects
{
	/// <summary>
	/// Adds a Config/ConfigProviderProxy entry to the editor's Create menu so the asset can be made
	/// without code.
	/// </summary>
	[CreateAssetMenu(menuName = "Config/ConfigProviderProxy")]
	public class ConfigProvider : ScriptableObject
	{
		public EnviromentConfig EnviromentConfig;
		public ParametrConfig ParametrConfig;
		public FastUsageConfig FastUsageConfig;
		public LevelsConfig LevelsConfig;
		public ParametrHintConfig ParametrHintConfig;
		public EatConfig EatConfig;
		public UpgradableItemsConfig UpgradableItemsConfig;
		public MemoryConfig MemoryConfig;
		public BirdsConfig BirdsConfig;
		public CurencyStockConfig CurencyStockConfig;
		public AnimationConfig AnimationConfig;
		public StateHintConfig StateHintConfig;
		public ChestConfig ChestConfig;
		public EatablesConfig EatablesConfig;
		
		public AlbumConfig AlbumConfig;
		public CustomizationItemsConfig CustomizationItemsConfig;
		public HardStoreConfig HardStoreConfig;
		public CustomizationIconConfig CustomizationIconConfig;
		public NotificationConfig NotificationConfig;
		public BathroomConfig BathroomConfig;
		public StartLogoConfig StartLogoConfig;
		public CoinsConfig CoinsConfig;
		public TimeChestConfig TimeChestConfig;
		/// <summary>
		/// Its type comes from the RateAppConfig alias in the using list, which binds the name to
		/// Config.MyBearConfig.RateApp.RateAppConfig.
		/// </summary>
		public RateAppConfig RateAppConfig;
		public MinigamesConfig MinigamesConfig;
		public GameTutorialConfig GameTutorialConfig;
		public InteractiveBirdConfig InteractiveBirdConfig;
		public LabyrinthConfig LabyrinthConfig;
		public DayNightShaderConfig DayNightShaderConfig;
		public ConfigPurchases ConfigPurchases;
		public DefferredOfferConfig DefferredOfferConfig;
	}
}
