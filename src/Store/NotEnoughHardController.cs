/*
 * Offers a single premium pack when a hard-currency cost exceeds the balance. It picks the
 * smallest pack, from both the store's packs and the situation-only packs, whose amount covers the
 * shortfall. When that pack's purchase completes, it runs the caller's callback, hides the offer
 * window, and deducts the original cost in hard currency. _active keeps a second offer from
 * opening while one is shown, and it resets when the window closes.
 */
namespace Store
{
    using Config.MyBearConfig.HardStore;
    using System;
    using System.Linq;
    using MyBear.Extension;
    using MyBear.Game;
    using MyBear.GameState;
    using MyBear.Store;
    using MyBear.Purchases;
    using MyBear.UI.View;
    using MyBear.UI.View.Store;
    using UnityDI;
    using UnityEngine;
    using MyBear.Ui;
    using MyBear.Inap;
    using MyBear.UI;

    public class NotEnoughHardController : DependencyObject
    {
        [Dependency] public PrefabProviderProxy PrefabProviderProxy { get; set; }
        [Dependency] public ConfigProviderProxy Config { get; set; }
        [Dependency] public GameStateProvider GameStateProvider { get; set; }
        [Dependency] public HardStoreController HardStoreController { get; set; }
        [Dependency] public InappController InappController { get; set; }
        [Dependency] public UiController UiController { get; set; }
        [Dependency] public PurchasesSucceedController PurchasesSucceedController { get; set; }

        private string _currentId;
        private Action _action;
        private OfferView _view;
        private int _money;
        private bool _active;

        private void PurchaseProcessCompleted(string s)
        {
            // Completions for other purchase ids are ignored, so only the offered pack triggers
            // the callback.
            if (s == _currentId)
            {
                _action.SafeInvoke();
                _view.GetComponent<Window>().Hide();

                int notEnoughCount;
                // The full cost is deducted, not just the shortfall, and only after the callback
                // has run.
                GameStateProvider.Money.SubstractMoney(Currencies.Hard, _money, out notEnoughCount);
            }
        }

        /// <returns>True - if offer was shown, false otherwise</returns>
        public bool ShowOffer(int money, Action callback)
        {
            // Returning true while an offer is open stops the caller from also opening the hard
            // store.
            if (_active)
                return true;

            // Example: cost 150 and balance 40 give a shortfall of 110. With packs of 50, 100 and
            // 250 sorted ascending, the first with Money of at least 110 is 250.
            int notEnoughCount = money - GameStateProvider.GameState.Money.GetMoneyVal(Currencies.Hard);

            var purchase = StoreConfig.PurchaseSettings.Concat(StoreConfig.SituationInvisibleInStore).OrderBy(x => x.Purchase.Money).FirstOrDefault(x => x.Purchase.Money >= notEnoughCount);
            if (purchase == null)
                return false;

            _active = true;
            _money = money;

            PurchasesSucceedController.PurchaseProcessCompleted += PurchaseProcessCompleted;
            _view = UiController.ShowWindow<OfferView>(PrefabProviderProxy.PrefabProvider.HardNotEnoughOffer, new ShowParams { ChangeStateToEmpty = false, HidePreviousWindows = false });
            _view.GetComponent<StandartWindow>().Close += OnClose;

            _currentId = purchase.Purchase.Id;

            PurchaseViewerHardMoneyHardStore viewer = new PurchaseViewerHardMoneyHardStore(purchase.ViewSettings,
                purchase.Purchase,
                _view,
                InappController.GetPriceById(purchase.Purchase.Id));

            // The buy goes through InappController, and its completion comes back through
            // PurchasesSucceedController to PurchaseProcessCompleted.
            _view.Button.onClick.AddListener(() =>
            {
                UiController.ShowSystemFader();
                InappController.LaunchBuy(purchase.Purchase.Id);
            });

            _action = callback;
            return true;
        }

        private HardStoreConfig StoreConfig
        {
            get
            {
                return Config.ConfigProvider.HardStoreConfig;
            }
        }

        private void OnClose()
        {
            _active = false;
            // Unsubscribing on close keeps completions from a closed offer from running its
            // callback or deducting money.
            PurchasesSucceedController.PurchaseProcessCompleted -= PurchaseProcessCompleted;
        }
    }
}
