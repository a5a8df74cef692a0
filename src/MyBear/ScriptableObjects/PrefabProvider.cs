/*
 * Holds references to the prefabs the UI code instantiates, gathered into one ScriptableObject
 * asset assigned in the inspector. Most fields are plain GameObjects, while a few are typed as
 * their view component so callers get that component directly without a GetComponent call; any
 * field left unassigned is null.
 */
using MyBear.UI.View.Album;
using MyBear.UI.View.Currency;
using MyBear.UI.View.Store;
using MyBear.UI.View.Replay;
using UnityEngine;

namespace MyBear.ScriptableObjects
{
	/// <summary>
	/// Adds a Config/PrefabProvider entry to the editor's Create menu for making this asset.
	/// </summary>
	[CreateAssetMenu(menuName = "Config/PrefabProvider")]
	public class PrefabProvider : ScriptableObject
	{
		public GameObject MainInterface;
		public GameObject DebugPanel;
		public GameObject FastUsageButton;
		public GameObject GetLevelWindow;
		public GameObject ParametrHint;
		public GameObject BedroomUpgradeUi;
		public GameObject KitchenUpgradeUi;
		public GameObject BathroomUpgradeUi;
		public GameObject PlayRoomUpgradeUi;
		public GameObject ImprovePanel;
		public GameObject LevelBlock;
		public GameObject BySoftForHard;
		public GameObject HardStore;
		public GameObject SpecialOffer;
		public GameObject OpenChestWindow;
		public GameObject OpenChestCurrencyWindow;
		public GameObject OpenChestTimeWindow;
		public GameObject KitchenTableWindow;
		public GameObject AlbumBlockPages;
		public GameObject AlbumBlockSlots;
		public GameObject HaveGradeYet;
		public GameObject Map;
		public GameObject EditName;
		/// <summary>
		/// Typed as a component, so the inspector accepts only an object carrying
		/// StickerPackBoughtView.
		/// </summary>
		public StickerPackBoughtView StickerPackBoughtView;
		public GameObject CustomizationWindow;
		public GameObject TurningSticker;
		public GameObject ParentalWindow;
		public AnimatedSoftView AnimatedSoftView;
		public GameObject ExpBonus;
		public GameObject ErrorWindow;
		public GameObject TimeReward;
		public GameObject PermissionWindow;
		public GameObject RotatingPack;
		public GameObject RotatingSticker;
		public ReplayKitButtonView ReplayKitButtonView;
		public GameObject FullScreenAlbumImageWindow;
		public GameObject AlbumView;
		public GameObject LastLevelView;
		/// <summary>
		/// Field name and type differ here, so search by HardMoneyInappConfirmView, not
		/// InappConfirmView, when tracing its uses.
		/// </summary>
		public InappConfirmView HardMoneyInappConfirmView;
		public GameObject FoodSquareWindow;
		public GameObject FoodMarketWindow;
		public GameObject SubstateBack;
		public GameObject RunnerUi;
		public GameObject MiniGameGameOver;
		public GameObject MiniGameResult;
		public GameObject Currency;
		/// <summary>
		/// Also stored under a name unlike its type, OfferView.
		/// </summary>
		public OfferView HardMoneyItemScaled;
		public GameObject HardNotEnoughOffer;
		public GameObject LockedPanel;
		public GameObject StickerStoreView;
		public GameObject RestrictedByEnergy;
		public GameObject RateAppWindow;
		public GameObject SoftMultiplierOffer;
		public GameObject MarketWindow;
		public GameObject MinigameMemory;
		public GameObject MinigameBirds;
		public GameObject MinigameLabyrinth;
	}
}
