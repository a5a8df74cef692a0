/*
 * Shows a banner picture with a close button and turns clicks into two events, BannerClicked and
 * CloseClicked. Show must be called first: it checks its inputs, then wires the button listeners
 * and puts the texture on the banner's RawImage. While the object lives, Update also maps Escape
 * to close and Space to a banner click. Hide destroys the object, and OnDestroy then removes the
 * listeners that Show added.
 */
using QuaroLor;
using System;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.UI;

namespace Advertisement
{
    public class BannerView : SceneObject, IBannerView
    {
        [SerializeField]
        private GameObject _banner;

        [SerializeField]
        private Button _closeButton;

        private Texture2D Picture { get; set; }

        public event Action BannerClicked;

        public event Action CloseClicked;

        public void Show(Texture2D texture)
        {
            // The checks run in order and stop at the first missing reference, so nothing is wired
            // and no texture is set unless all three are present.
            if (texture == null)
            {
                Debug.LogError("[Banner] Picture not set!");
                return;
            }

            if (_banner == null)
            {
                Debug.LogError("[Banner] Background reference not set!");
                return;
            }

            if (_closeButton == null)
            {
                Debug.LogError("[Banner] CloseButton reference not set!");
                return;
            }

            Picture = texture;

            _closeButton.onClick.AddListener(OnCloseButtonClicked);
            _banner.GetComponentInChildren<RawImage>().texture = Picture;
            // The first Button found under the banner gets the banner click, so a click on the
            // picture raises BannerClicked.
            _banner.GetComponentInChildren<Button>().onClick.AddListener(OnBannerClicked);
        }

        public void Hide()
        {
            Destroy(gameObject);
        }

        public void Update()
        {
            // Keys are polled every frame, so these shortcuts work even if Show was never called.
            if (Input.GetKeyDown(KeyCode.Escape))
                OnCloseButtonClicked();

            if (Input.GetKeyDown(KeyCode.Space))
                OnBannerClicked();
        }

        public void OnDestroy()
        {
            if (_closeButton != null)
            {
                _closeButton.onClick.RemoveListener(OnCloseButtonClicked);
            }

            if (_banner != null)
            {
                var button = _banner.GetComponentInChildren<Button>();

                if (button != null)
                    button.onClick.RemoveListener(OnBannerClicked);
            }
        }

        public void OnCloseButtonClicked()
        {
            // The delegate is copied to a local first, so a handler removed between the null check
            // and the call cannot cause a null call.
            var handler = CloseClicked;

            if (handler != null)
            {
                handler();
            }
        }

        public void OnBannerClicked()
        {
            var handler = BannerClicked;

            if (handler != null)
            {
                handler();
            }
        }
    }
}
