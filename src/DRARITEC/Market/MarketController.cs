/*
 * Shows the downloaded market page in a UniWebView over a market window and routes the links
 * tapped inside it. ShowMarket needs a connection, creates the web view if there is none, starts
 * LoadingMarket and subscribes Create to its Done event. Create opens the window, points the web
 * view at the saved HTML file and shows it. A message from the page either closes the market or
 * passes the link to OpenUrlCallback or OpenUrl, and then the web view is destroyed, so the next
 * ShowMarket creates a new one.
 */
using System;
using System.Collections;
using MyBear;
using MyBear.Audio;
using MyBear.Ui;
using MyBear.UI;
using MyBear.UI.View;
using UnityEngine;
using UnityDI;
using UnityDI.SceneObjectBinding;


namespace DRARITEC.Market
{
    [RequireComponent(typeof(LoadingMarket))]
    public class MarketController : MarketBase, IOpenUrl
    {
        [Dependency] public UiController UiController { get; set; }
        [Dependency] public MessageWindowController MessageWindowController { get; set; }
        [Dependency] public PrefabProviderProxy PrefabProviderProxy { get; set; }
        public event Action <string> OpenUrlCallback;

        private LoadingMarket _loadMarket;
        private StandartWindow _marketWindow;
        
        [Header("Нужно ли открывать ссылки в UniWebView браузером по умолчанию")]
        [SerializeField] private bool _openLinksInExternalBrowser;

        [Header("Показывать UniWebView только после загрузки страницы")]
        [SerializeField] private bool _autoShowWhenLoadComplete;

        private UniWebView _webView;
        
        /// <summary>
        /// Static flag that is true from Create until a page message, a focus gain or a resume;
        /// this class only writes it.
        /// </summary>
        public static bool AppPause;

        [Dependency] public SimpleVoiceListener SimpleVoiceListener { get; set; }

        private void Start()
        {
            _loadMarket = GetComponent<LoadingMarket>();
        }

        public void ShowMarket()
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                MessageWindowController.ShowMessageWindow(SysteMessageType.Error, SysteMessageType.InternetProblem);
                return;
            }
            
            // Reuses the web view left from an earlier call; it is set to null whenever a page
            // message destroys it.
            if (!_webView)
            {
                _webView = CreateWebView();
            }
            
            LoadMarket();
            // Removing the handler before adding it keeps a single subscription across repeated
            // calls. Subscribing after LoadingFiles still works because the coroutine yields on
            // its first request before Done can fire.
            _loadMarket.Done -= Create;
            _loadMarket.Done += Create;
        }

        private void LoadMarket()
        {
            _loadMarket.LoadingFiles();
        }

        private void Create(string file)
        {
            _marketWindow = UiController.ShowWindow<StandartWindow>(PrefabProviderProxy.PrefabProvider.MarketWindow,
                new ShowParams {
                    HidePreviousWindows = false,
                    ChangeStateToEmpty = false
                });

            // Unsubscribes so that a later LoadingFiles started elsewhere does not reopen the
            // window.
            _loadMarket.Done -= Create;

            var url = file;
            var language = Application.systemLanguage == SystemLanguage.Russian ? "ru" : "en";
            // Builds the same _folder/language/file path that LoadingMarket saves to, for example
            // "Market/en/index.html" under persistentDataPath.
            if (!string.IsNullOrEmpty(_folder))
            {
                url = string.Format("{0}/{1}/{2}", _folder, language, url);
            }
            
            var urlShow = string.Format("file://{0}/{1}", Application.persistentDataPath, url);
            _webView.url = urlShow;
            _webView.openLinksInExternalBrowser = _openLinksInExternalBrowser;
            // The message handler is attached only when links are not sent to the external
            // browser.
            if (!_openLinksInExternalBrowser)
            {
                _webView.OnReceivedMessage -= OnReceivedMessage;
                _webView.OnReceivedMessage += OnReceivedMessage;   
            }
            
            _webView.autoShowWhenLoadComplete = _autoShowWhenLoadComplete;
            _webView.Load();

            // With auto-show on, UniWebView shows itself after loading; otherwise the web view is
            // shown at once.
            if (!_autoShowWhenLoadComplete)
                _webView.Show();
            
            AppPause = true;
        }

        private UniWebView CreateWebView()
        {
            var go = GameObject.Find("WebView") ?? new GameObject("WebView");
            UniWebView webView = go.AddComponent<UniWebView>();
            webView.toolBarShow = false;
            return webView;
        }
        
        private void OnReceivedMessage(UniWebView webView, UniWebViewMessage message) {
			Debug.Log("#@_message: " + message.path);
            
            AppPause = false;
            
            if(message.path == "close")
            {
                if(_marketWindow)_marketWindow.Hide();
                
                Destroy(webView);
                _webView = null;
                return;
            }

            if (OpenUrlCallback!= null)
                OpenUrlCallback.Invoke(message.path);
            else
                StartCoroutine(OpenUrl(message.path));
            
            // Destroys only the UniWebView component, so the OpenUrl coroutine started on this
            // controller keeps running.
            Destroy(webView);
            _webView = null;
            
            if(_marketWindow) _marketWindow.Hide();
		}

        private IEnumerator OpenUrl(string url)
        {
            yield return new WaitForSeconds(0.1f);
            if (url.Contains("https"))
            {
                Debug.Log("********************OpenUrl "+url);
                Application.OpenURL(url);
                yield break;
            }
            var appUrl = "market://details?id=" + url;
            Application.OpenURL(appUrl);
        }
        
        private void OnDestroy()
        {
            if(_webView != null)
                _webView.OnReceivedMessage -= OnReceivedMessage;
        }

        void OnApplicationFocus(bool focus)
        {
            if (focus)
            {
                AppPause = false;
                if(_marketWindow)_marketWindow.Hide();
            }
        }

        void OnApplicationPause(bool pause)
        {
            if (pause)
            {
                // Hides the web view while the app is in the background without destroying it.
                if (_webView)
                {
                    _webView.Hide();
                }
            }
            else
            {
                AppPause = false;
            }
        }
    }
}
