/*
 * A Unity component that shows a given texture as a banner on a canvas and reports clicks through
 * two events. Show checks its serialized references, moves itself under a canvas in the scene
 * (preferring screen-space overlay) and wires the close and banner buttons. Escape and Space in
 * Update trigger the same handlers. Hide destroys the object, and OnDestroy detaches the listeners
 * that Show added.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace QuaroLor
{
    /// <summary>
    /// The implementation of BannerView on Unity UI
    /// It gets texture as argument and show it in UI
    /// </summary>
    public class UnityUIBannerView : MonoBehaviour, IBannerView
    {
        [SerializeField]
        private GameObject _banner;
        [SerializeField]
        private Button _closeButton;
        
        /// <summary> Current associated texture </summary>
        private Texture2D Picture { get; set; }
        
        /// <summary> Needs for catching a click on banner </summary>
        public event Action BannerClicked;
        
        /// <summary> Needs for catching a close banner click </summary>
        public event Action CloseClicked;

        /// <summary> Shows banner </summary>
        /// <param name="texture">target texture</param>
        public void Show(Texture2D texture)
        {
            // These checks log and return before Picture or any listener is set.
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

            var canvas = FindCanvas();
            if (canvas == null)
            {
                Debug.LogError("[Banner] Canvas not found!");
                return;
            }
            
            // Passing false keeps the local layout instead of the world position, and the local
            // position is then reset to the canvas origin.
            transform.SetParent(canvas.transform, false);
            transform.localPosition = Vector3.zero;
            
            _closeButton.onClick.AddListener(OnCloseButtonClicked);
            // Both lookups take the first match in _banner or its children, so the picture and the
            // clickable button are the first RawImage and Button found there.
            _banner.GetComponentInChildren<RawImage>().texture = Picture;
            _banner.GetComponentInChildren<Button>().onClick.AddListener(OnBannerClicked);
        }

        /// <summary>
        /// Hide banner
        /// </summary>
        public void Hide()
        {
            Destroy(gameObject);
        }

        public void Update()
        {
            // Keys are polled every frame while the component is enabled, and they raise the same
            // events as the buttons.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnCloseButtonClicked();
            }

            if (Input.GetKeyDown(KeyCode.Space))
            {
                OnBannerClicked();
            }
        }

        public void OnDestroy()
        {
            // References are checked because they may be unassigned, a case Show only logs about.
            if (_closeButton != null)
            {
                _closeButton.onClick.RemoveListener(OnCloseButtonClicked);
            }

            if (_banner != null)
            {
                var bannerButton = _banner.GetComponentInChildren<Button>();
                if (bannerButton != null)
                {
                    bannerButton.onClick.RemoveListener(OnBannerClicked);
                }
            }
        }

        private Canvas FindCanvas()
        {
            var canvasList = FindObjectsOfType<Canvas>();

            // With no canvas this returns null, and Show logs and stops.
            if (!canvasList.Any()) return null;

            //looking for a ScreenSpace-Overlay canvas
            var overlayCanvas = canvasList.FirstOrDefault(c => c.renderMode == RenderMode.ScreenSpaceOverlay);

            // Without an overlay canvas, the first canvas found is used, whatever its render mode.
            return overlayCanvas ?? canvasList.FirstOrDefault();
        }

        // ## Event handle methods
        
        public void OnCloseButtonClicked()
        {
            // Nothing happens when no handler is subscribed.
            CloseClicked?.Invoke();
        }

        public void OnBannerClicked()
        {
            BannerClicked?.Invoke();
        }
    }
}
