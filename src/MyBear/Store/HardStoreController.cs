/*
 * Shows the premium-currency store window with one offer per configured pack and runs in-app
 * purchases for them. A click either buys the pack directly or opens a two-pack special offer. The
 * two-pack offer appears when the pack's id is already a PlayerPrefs key and another pack without
 * a key exists. InappController result and parental-failure events are subscribed each time the
 * store opens and unsubscribed when its window closes. _currentViewer ties an incoming result to
 * the pack last clicked, so the right offer shows success.
 */
namespace MyBear.Store
{
    using System;
    using global::Config.MyBearConfig.HardStore;
    using System.Linq;
    using Extension;
    using Game;
    using GameState;
    using LocalizationHelpers;
    using Purchases;
    using UI.View.Store;
    using Ui;
    using Config.Purchases;
    using UI;
    using UI.View;
    using UnityDI;
    using UnityEngine;
    using DRARITEC.Audio;
    using Boo.Lang;

    public class HardStoreController : DependencyObject, ILocalized, ISoundPlayer
    {
        private UI.View.Store.HardStoreView _hardStoreView;
        private Window _window;
        private Action _onCloseCallback;
        private List<PurchaseViewerHardMoneyHardStore> _viewers;
        private PurchaseViewerHardMoneyHardStore _currentViewer;
        private SpecialOfferView _specialView;
        [Dependency] public UI.ConfigProviderProxy ConfigProviderProxy { get; set; }
        [Dependency] public UI.PrefabProviderProxy PrefabProviderProxy { get; set; }
        [Dependency] public UiController UiController { get; set; }
        [Dependency] public GameStateProvider GameStateProvider { get; set; }
        [Dependency] public Inap.InappController InappController { get; set; }
        [Dependency] public MessageWindowController MessageWindowController { get; set; }
        [Dependency] public PurchasesSucceedController PurchasesSucceedController { get; set; }

        public void ShowHardStore(Action onCloseCallback = null)
        {
            // Before the tutorial is complete nothing is shown, and onCloseCallback is never
            // called.
            if (GameStateProvider.GameState.TuttorialComplete == false)
                return;

            _onCloseCallback = onCloseCallback;

            _hardStoreView = UiController.ShowWindow<HardStoreView>(PrefabProviderProxy.PrefabProvider.HardStore, new ShowParams { HidePreviousWindows = false, ChangeStateToEmpty = false });
            _window = _hardStoreView.gameObject.GetComponent<Window>();
            // Two Close handlers run. This one removes itself and calls the caller's callback. The
            // one below unsubscribes from InappController, so reopening the store does not stack
            // result handlers.
            _window.Close += StoreClosed;
            FillStore(_hardStoreView, ConfigProviderProxy.ConfigProvider.HardStoreConfig);

            _hardStoreView.GetComponent<Window>().Close += () =>
            {
                InappController.PurchaseProcessCompleted -= InappControllerOnPurchaseProcessCompleted;
                InappController.ParentalFailed -= InappControllerOnParentalFailed;
            };

            InappController.PurchaseProcessCompleted += InappControllerOnPurchaseProcessCompleted;
            InappController.ParentalFailed += InappControllerOnParentalFailed;
        }

        private void StoreClosed()
        {
            _window.Close -= StoreClosed;
            _onCloseCallback.SafeInvoke();
        }

        private void FillStore(HardStoreView hardStoreView, HardStoreConfig config)
        {
            var isAnyPurchasSucceeded = GameStateProvider.GameState.IsAnyPurchaseSucceeded;
            // The ads-off title stays visible only until some purchase has succeeded. It is also
            // hidden after a successful buy in this window.
            hardStoreView.AdsOffTitle.SetActive(!isAnyPurchasSucceeded);

            // The list is rebuilt on every fill, and GetSecondViewer searches only the packs of
            // the current window.
            _viewers = new List<PurchaseViewerHardMoneyHardStore>();

            for (int i = 0; i < config.PurchaseSettings.Count; i++)
            {
                PurchaseSettingsHardMoneyHardStore purchaseSettingsHardMoneyHardStore = config.PurchaseSettings[i];

                GameObject offerView = UnityEngine.Object.Instantiate(hardStoreView.OfferView);
                offerView.transform.SetParent(hardStoreView.Root.transform, false);
                OfferView view = offerView.GetComponent<OfferView>();

                PurchaseViewerHardMoneyHardStore viewer = new PurchaseViewerHardMoneyHardStore(purchaseSettingsHardMoneyHardStore.ViewSettings,
                    purchaseSettingsHardMoneyHardStore.Purchase,
                    view,
                    InappController.GetPriceById(purchaseSettingsHardMoneyHardStore.Purchase.Id));

                _viewers.Add(viewer);

                // The lambda captures the per-iteration local viewer, so each button buys its own
                // pack.
                view.Button.onClick.AddListener(() => OnOfferClick(viewer));
            }
        }

        private void OnOfferClick(PurchaseViewerHardMoneyHardStore viewer)
        {
            PurchaseHardMoney purchase = viewer.purchase;

            PurchaseViewerHardMoneyHardStore other = null;
            bool success;
            // A pack whose id is not yet a PlayerPrefs key is bought directly. Otherwise a second
            // pack without a key is searched for; if none exists, the simple buy is used anyway.
            if (PlayerPrefs.HasKey(purchase.Id) == false)
            {
                success = true;
            }
            else
            {
                other = GetSecondViewer(purchase);
                success = other == null;
            }

            if (success)
                ShowSimpleOffer(viewer);
            else
                ShowComplexOffer(viewer, other);
        }

        private void ShowSimpleOffer(PurchaseViewerHardMoneyHardStore viewer)
        {
            // The fader is shown before launching the purchase, and the result arrives later
            // through InappControllerOnPurchaseProcessCompleted.
            viewer.SetFirstPurchase();
            UiController.ShowSystemFader();
            ByHard(viewer);
        }

        private void ShowComplexOffer(PurchaseViewerHardMoneyHardStore viewer0, PurchaseViewerHardMoneyHardStore viewer1)
        {
            _specialView = UiController.ShowWindow<SpecialOfferView>(PrefabProviderProxy.PrefabProvider.SpecialOffer, new ShowParams { ChangeStateToEmpty = false, HidePreviousWindows = false });
            viewer0.SetOfferView(_specialView.OfferView0);
            viewer1.SetOfferView(_specialView.OfferView1);

            _specialView.OfferView0.Button.onClick.AddListener(() => BuyFromComplexOffer(viewer0));
            _specialView.OfferView1.Button.onClick.AddListener(() => BuyFromComplexOffer(viewer1));
        }

        private void BuyFromComplexOffer(PurchaseViewerHardMoneyHardStore viewer)
        {
            viewer.SetFirstPurchase();
            UiController.ShowSystemFader();
            ByHard(viewer);
        }

        private PurchaseViewerHardMoneyHardStore GetSecondViewer(PurchaseHardMoney purchase)
        {
            // Example with packs of 100, 500 and 1200, clicking 500. The smallest larger pack
            // without a key is preferred, so 1200 if it has none. Failing that, the largest
            // smaller one without a key is used, so 100. If neither exists the result is null.
            var greater = _viewers.Where(v => v.purchase.Money > purchase.Money).OrderBy(v => v.purchase.Money);
            var not_bought_greater = greater.FirstOrDefault(v => PlayerPrefs.HasKey(v.purchase.Id) == false);

            if (not_bought_greater != null)
                return not_bought_greater;

            var less = _viewers.Where(v => v.purchase.Money < purchase.Money).OrderByDescending(v => v.purchase.Money);
            return less.FirstOrDefault(v => PlayerPrefs.HasKey(v.purchase.Id) == false);
        }

        private void ByHard(PurchaseViewerHardMoneyHardStore viewer)
        {
            // Only one pending purchase is tracked; a later click replaces it.
            _currentViewer = viewer;
            InappController.LaunchBuy(viewer.purchase.Id);
        }

        private void InappControllerOnPurchaseProcessCompleted(PurchaseResult purchaseResult, string purchaseId)
        {
            // With no pack clicked yet the event is ignored. A result for another id logs an error
            // and changes nothing.
            if (_currentViewer == null)
                return;
            if (_currentViewer.purchase.Id != purchaseId)
            {
                Debug.LogError("Viewer does not have purchase with id " + purchaseId);
                return;
            }

            // The special offer closes for any result, but only success updates the pack view and
            // the title.
            HideSpecialOffer();

            if (purchaseResult == PurchaseResult.Succeeded)
            {
                _currentViewer.ShowPurchaseResultSucceeded();
                _hardStoreView.AdsOffTitle.SetActive(false);
            }
        }

        public string Localize(string key)
        {
            return UnityUi.Localization.Localization.Get(key);
        }

        public void PlaySound(DRARITEC.Audio.Sound sound)
        {
            sound.Play();
        }

        private void InappControllerOnParentalFailed()
        {
            // A failed parental check also closes the special offer so the player is not left on
            // it.
            HideSpecialOffer();
        }

        private void HideSpecialOffer()
        {
            // Unity's bool conversion is false when the special view was never shown or has been
            // destroyed.
            if (_specialView)
                _specialView.GetComponent<Window>().Hide();
        }
    }
}
