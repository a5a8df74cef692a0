/*
 * Adapts a third-party ad SDK singleton to the game's ad and parental-control interfaces. Start
 * subscribes to the SDK's banner, page, close and connectivity events, and OnDestroy removes the
 * same four. Shown banners are reparented under the UI's banner canvas before Succed and AdShown
 * are raised. Failed is raised when a banner cannot be shown or the internet is not reachable.
 */
using QuaroLor;
using MyBear.Ui;
using System;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using MyBear.UI;
using MyBear.Ads;

namespace MyBear.Controllers.Advertisement
{
    public class AdsController : SceneObject, IParentalControl, MyBear.Ads.IAds
    {
        /// <summary>
        /// Every event starts with an empty handler, so it can be invoked without a null check.
        /// </summary>
        public event Action AgeConfirmed = () => { };

        public event Action<MyBear.Ads.IAds> Succed = (a) => { };

        public event Action<MyBear.Ads.IAds> Failed = (a) => { };

        public event Action PageOpened = () => { };

        public event Action<GameObject> AdShown = (a) => { };

        public event Action AdClosed = () => { };

        [Dependency]
        public UiController UiController { get; set; }

        [Dependency]
        public PrefabProviderProxy PrefabProviderProxy { get; set; }

        public void ShowParentalControl()
        {
            ParentControllWindow window = UiController.ShowParentWindow();
            // The current AgeConfirmed delegate is passed by value, so handlers added after this
            // call are not included in what the window invokes.
            window.SetSucceedAction(AgeConfirmed);
        }

        public void TryShowAnyAds()
        {
            if (CanShowAnyAds())
            {
                ShowBanner();
            }
        }

        public bool CanShowAnyAds()
        {
            return QuaroLorMain.Instance.CanShowAnything();
        }

        public void ShowBanner()
        {
            // A null parental control is passed to the SDK on purpose of this call's shape; the
            // banner request itself carries no age gate.
            IParentalControl parentalControl = null;

            if (!QuaroLorMain.Instance.ShowBannerIfPossible(parentalControl))
            {
                Failed(this);
            }
        }

        private void Start()
        {
            QuaroLorMain.Instance.BannerShownRef += OnAdShown;
            QuaroLorMain.Instance.PageOpened += OnPageOpened;
            QuaroLorMain.Instance.BannerClosed += OnAdClosed;
            QuaroLorMain.Instance.InternetNotReachable += OnInternetNotReachable;
        }

        private void OnAdShown(string bannerId, GameObject banner)
        {
            Debug.LogWarningFormat("[ADS] Banner is shown with id {0}", bannerId);

            Transform adCanvas = UiController.BannerCanvasRoot;
            // Passing false for worldPositionStays keeps the banner's local layout relative to the
            // banner canvas.
            banner.transform.SetParent(adCanvas, false);
            

            // Succed fires before AdShown, so success listeners run before listeners that receive
            // the banner object.
            Succed(this);
            AdShown(banner);
        }

        private void OnPageOpened()
        {
            Debug.LogWarning("[ADS] Banner page was opened");

            PageOpened();
        }

        private void OnAdClosed()
        {
            Debug.LogWarning("[ADS] Banner was closed");

            AdClosed();
        }

        private void OnInternetNotReachable()
        {
            Debug.LogWarning("[ADS] Internet is not reachable");

            Failed(this);
        }

        private void OnDestroy()
        {
            QuaroLorMain.Instance.BannerShownRef -= OnAdShown;
            QuaroLorMain.Instance.PageOpened -= OnPageOpened;
            QuaroLorMain.Instance.BannerClosed -= OnAdClosed;
            QuaroLorMain.Instance.InternetNotReachable -= OnInternetNotReachable;
        }

    }
}
