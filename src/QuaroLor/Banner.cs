/*
 * One in-house ad being shown. Show puts its picture into the IBannerView found on the banner
 * root. A click on the picture opens the ad's page - after the parental check when a parental
 * control is given - and raises PageOpened, or InternetNotReachable when there is no connection.
 * The close button hides the view and raises Closed.
 */
using System;
using UnityEngine;

namespace QuaroLor
{
    public class Banner
    {
        private readonly BannerInfo _info;
        private readonly Texture2D _picture;
        private IBannerView _view;
        private IParentalControl _parentalControl;

        public event Action Closed;
        public event Action InternetNotReachable;
        public event Action PageOpened;

        public string Id => _info.Id;

        public Banner(BannerInfo info, Texture2D picture)
        {
            _info = info;
            _picture = picture;
        }

        public void Show(IParentalControl parentalControl, GameObject bannerRoot)
        {
            _view = bannerRoot.GetComponentInChildren<IBannerView>();
            if (_view == null)
            {
                throw new InvalidOperationException($"[Banner] No banner view on {bannerRoot.name}");
            }

            _parentalControl = parentalControl;
            _view.BannerClicked += OnBannerClicked;
            _view.CloseClicked += OnCloseClicked;
            _view.Show(_picture);
        }

        private void OnBannerClicked()
        {
            if (_parentalControl == null)
            {
                OpenPage();
                return;
            }

            _parentalControl.AgeConfirmed -= OnAgeConfirmed;
            _parentalControl.AgeConfirmed += OnAgeConfirmed;
            _parentalControl.ShowParentalControl();
        }

        private void OnAgeConfirmed()
        {
            _parentalControl.AgeConfirmed -= OnAgeConfirmed;
            OpenPage();
        }

        private void OpenPage()
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                InternetNotReachable?.Invoke();
                return;
            }

            Application.OpenURL(_info.Url);
            PageOpened?.Invoke();
        }

        private void OnCloseClicked()
        {
            _view.BannerClicked -= OnBannerClicked;
            _view.CloseClicked -= OnCloseClicked;
            if (_parentalControl != null)
            {
                _parentalControl.AgeConfirmed -= OnAgeConfirmed;
            }

            _view.Hide();
            Closed?.Invoke();
        }
    }
}
