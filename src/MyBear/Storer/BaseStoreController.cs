/*
 * Creates the food, upgrade, default and not-enough-currency stores from one game state, and
 * decides what happens when any of them reports a shortfall. Food, upgrade and default stores
 * raise their shortfalls through PurchaseMoney. That method splits by currency: hard goes to a
 * premium-pack offer or the full hard store, and soft goes to NotEnoughCurrencyController together
 * with the not-enough-currency store and the default store. Init must run before the store
 * properties are read, because they stay null until then.
 */
namespace MyBear.Storer
{
	using MyBear.Game;
	using MyBear.ScriptableObjects;
	using MyBear.Store;
	using UnityDI;

	public class BaseStoreController : DependencyObject
	{
		private global::Store.NotEnoughHardController _notEnoughHardController;
		private NotEnoughCurrencyStore _notEnoughCurrencyStore;

		[Dependency] public MyBear.Ui.UiController UiController { get; set; }
		[Dependency] public UI.ConfigProviderProxy ConfigProviderProxy { get; set; }
		[Dependency] public MyBear.Currency.NotEnoughCurrencyController NotEnoughCurrencyController { get; set; }
		[Dependency] public UI.PrefabProviderProxy PrefabProviderProxy { get; set; }
		[Dependency] public HardStoreController HardStoreController { get; set; }

		public FoodStore FoodStore { get; private set; }
		public DefaultStore DefaultStore { get; private set; }
		public UpgradeStore UpgradeStore { get; private set; }

		public void Init(MyBear.GameState.GameState gameState)
		{
			FoodStore = new FoodStore(gameState, ConfigProviderProxy.ConfigProvider);
			UpgradeStore = new UpgradeStore(gameState, ConfigProviderProxy.ConfigProvider);
            _notEnoughCurrencyStore = new NotEnoughCurrencyStore(ConfigProviderProxy.ConfigProvider, gameState);
			_notEnoughHardController = new global::Store.NotEnoughHardController();
            DefaultStore = new DefaultStore(ConfigProviderProxy.ConfigProvider, gameState);

			FoodStore.OnNotEnoughCurrency += PurchaseMoney;
			UpgradeStore.OnNotEnoughCurrency += PurchaseMoney;
			// Shortfalls from the not-enough-currency store skip the currency switch and are
			// always handled as premium currency.
			_notEnoughCurrencyStore.OnNotEnoughCurrency += MoveToStore;
			DefaultStore.OnNotEnoughCurrency += PurchaseMoney;
		}

		private void MoveToStore(Currencies currencies, int money, System.Action callback)
		{
			// ShowOffer returns true when it shows an offer or one is already open. Only when no
			// pack covers the shortfall does it return false, and then the full hard store opens
			// without the buy callback.
			if (_notEnoughHardController.ShowOffer(money, callback))
				return;

			HardStoreController.ShowHardStore();
		}

		private void PurchaseMoney(Currencies currency, int notEnough, System.Action buyAction)
		{
			switch (currency)
			{
				case Currencies.Hard:
					MoveToStore(currency, notEnough, buyAction);
					break;
				case Currencies.Soft:
					NotEnoughCurrencyController.NotEnougSoft(notEnough, _notEnoughCurrencyStore, buyAction, DefaultStore);
					break;
				case Currencies.Video:
					break;
			}
		}
	}
}
