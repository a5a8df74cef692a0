/*
 * Runs one persistent ad system. Each request tries an external ad network first, then an in-house
 * video, then an in-house banner, and each kind is gated by its own interval timer and per-session
 * count. Frequency settings are downloaded at Awake and on every resume. When the settings arrive
 * enabled, they set the timer intervals and start downloading banner info into the storage. A
 * purchase, seen through IAP events or a scan of owned products at Start, is saved in PlayerPrefs
 * and from then on blocks external ads. Callbacks from the shown ads are relayed to the public
 * events.
 */
using System;
using DRARITEC.IAP;
using UnityEngine;

namespace QuaroLor
{
    public class QuaroLorMain : MonoBehaviour
    {
        /// <summary>
        /// PlayerPrefs key under which 1 marks that something was purchased. Changing it makes
        /// earlier purchases unreadable.
        /// </summary>
        private const string AdDisabled = "qwxascscsdcsdcsdcaaweqd";
        /// <summary>
        /// Raised when a shown in-house ad reports no connection.
        /// </summary>
        public event Action InternetNotReachable;
        /// <summary>
        /// Raised when an in-house ad closes and when the external network reports its ad closed.
        /// </summary>
        public event Action BannerClosed;
        public event Action PageOpened;
        /// <summary>
        /// Both shown events carry the banner Id. BannerShownRef also passes the root instantiated
        /// for that show.
        /// </summary>
        public event Action<string> BannerShown;
        public event Action<string, GameObject> BannerShownRef;
        
        public GameObject BannerPrefab => _bannerPrefab;

        /// <summary>
        /// Set by the first Awake. Any later instance removes its own component instead.
        /// </summary>
        private static QuaroLorMain _instance;
        
        /// <summary>
        /// Filled by the banner info download started in OnFrequencyReceived, and queried by both
        /// the Can and TryToShow paths.
        /// </summary>
        private BannerStorage _storage;
        /// <summary>
        /// The in-house ad shown last. OnBannerClosed detaches from this reference, so a newer show
        /// replaces it.
        /// </summary>
        private Banner _banner;
        /// <summary>
        /// Three separate timers enforce the gaps between banners, videos and external ads. Each is
        /// reset when its kind is shown.
        /// </summary>
        private BannerTimer _bannerTimer = new BannerTimer();
        private BannerTimer _videoTimer = new BannerTimer();
        /// <summary>
        /// Until a download replaces them, the defaults of a new instance apply. Enabled gates
        /// every show path.
        /// </summary>
        private FrequencySettings _frequencySettings = new FrequencySettings();
        /// <summary>
        /// Counts shows for the lifetime of this object and is checked against the Max...PerSession
        /// limits. Nothing here resets it.
        /// </summary>
        private readonly ShowStats _showStats = new ShowStats();
        
        /// <summary>
        /// Found once in Init. When it stays null, external ads are skipped entirely.
        /// </summary>
        private IExternalAdvertisingNetwork _external;
        private BannerTimer _externalTimer = new BannerTimer();
        
        [SerializeField]
        private GameObject _bannerPrefab;
        
        [SerializeField]
        private bool _disableExternalAdOnPurchase = true;

        /// <summary>
        /// Address of the ad server that answers the frequency settings and the banner list.
        /// Empty means no server: no settings arrive and ads stay off.
        /// </summary>
        [SerializeField]
        private string _serverUrl;

        public string ServerUrl => _serverUrl;

        public static QuaroLorMain Instance => _instance;
        
        #region Public
        
        public void Awake()
        {
            // Keeps a single instance. A duplicate destroys only this component, not its
            // GameObject, and returns before Init, so subscriptions happen once.
            if (_instance != null)
            {
                Debug.LogWarning("[Banner] QuaroLorMain instance already created");
                Destroy(this);
                return;
            }

            _instance = this;
            DontDestroyOnLoad(gameObject);
            
            Init();
            // Starts the settings download right away. OnApplicationPause repeats it on resume.
            UpdateBanners();
        }

        public void Start()
        {
            // Runs after Awake has subscribed to IAP events, and picks up products already marked
            // purchased before this session.
            CheckIfAnythingPurchased();
        }
        
        public void OnDestroy()
        {
            // Unsubscribes only while the IAP manager still exists. A duplicate instance also runs
            // this, and removing handlers it never added has no effect.
            if(IAPManager.IsInstanceAlive())
            {
                IAPManager.Instance.PurchaseSucceeded -= OnPurchaseSucceeded;
                IAPManager.Instance.RestoreSucceeded -= OnRestoreSucceeded;
            }
        }
        
        public void OnApplicationPause(bool isPaused)
        {
            // Acts only on resume, when isPaused is false. A fresh enabled download also starts a
            // new banner info download.
            if (!isPaused)
            {
                UpdateBanners();
            }
        }

        /// <summary>
        /// Just checks if we have anything to show, without displaying it
        /// Use this for making sure that app state and display ad in sync with each other
        /// </summary>
        public bool CanShowAnything()
        {
            // Makes the same checks as ShowBannerIfPossible, in the same priority order, but
            // changes nothing: no timer resets, no counts, no instantiation.
            if (!_frequencySettings.Enabled)
            {
                return false;
            }
            
            if (CanShowExternal())
            {
                return true;
            }
            
            if (CanShowVideo())
            {
                return true;
            }
            
            if (CanShowBanner())
            {
                return true;
            }

            return false;
        }
        
        /// <summary>
        /// Tries to show external ad (APPODEAL for example), video or simple rectangle banner
        /// </summary>
        /// <returns>True if we succesfully displayed ad</returns>
        public bool ShowBannerIfPossible(IParentalControl parentalControl)
        {
            // Tries in priority order: external network, then video, then banner. The first one
            // that shows wins.
            if (!_frequencySettings.Enabled)
            {
                Debug.Log("[Banner] Ad disabled");
                return false;
            }
            
            if (TryToShowExternal())
            {
                return true;
            }
            
            if (TryToShowVideo(parentalControl))
            {
                return true;
            }

            return TryToShowBanner(parentalControl);
        }
        
        #endregion

        #region Internal
        
        private bool TryToShowExternal()
        {
            // Each refusal is logged, and the network's own TryToShowAd decides last. The timer
            // and count are not updated here but in OnExternalAdShown, when the network reports
            // the show.
            if (_external == null)
            {
                return false;
            }
            
            if (IsSomethingPurchased())
            {
                Debug.Log("[Banner] Something purchased or we are in paid app");
                return false;
            }
            
            if (!_externalTimer.TimeToShow())
            {
                Debug.Log("[Banner] Skip external ad - show time not exceeded");
                return false;
            }
            
            // Example: with MaxExternalsPerSession at 2, requests are refused once two Shown
            // events have arrived.
            if (_showStats.ExternalsShown >= _frequencySettings.MaxExternalsPerSession)
            {
                Debug.Log("[Banner] Display limit reached for external ad");
                return false;
            }
            
            return _external.TryToShowAd(); 
        }
        
        private bool CanShowExternal()
        {
            if (_external == null)
            {
                return false;
            }
            
            if (IsSomethingPurchased())
            {
                return false;
            }
            
            if (!_externalTimer.TimeToShow())
            {
                return false;
            }

            if (_showStats.ExternalsShown >= _frequencySettings.MaxExternalsPerSession)
            {
                return false;
            }
            
            // Asks the network whether it has an ad without showing it.
            return _external.CanShowAnything();
        }
        
        private bool CanShowVideo()
        {
            if (!_videoTimer.TimeToShow())
            {
                return false;
            }
            
            if (_showStats.VideosShown >= _frequencySettings.MaxVideosPerSession)
            {
                return false;
            }

            // Checked last, after the cheaper timer and limit checks.
            return _storage.HasVideoToShow();
        }
        
        private bool CanShowBanner()
        {
            if (_showStats.BannersShown >= _frequencySettings.MaxBannersPerSession)
            {
                return false;
            }
            
            if(!_bannerTimer.TimeToShow())
            {
                return false;
            }
            
            // Unlike the show path, this checks the session limit before the timer, which gives
            // the same result.
            return _storage.HasBannerToShow();
        }

        private bool TryToShowVideo(IParentalControl parentalControl)
        {
            // Repeats the Enabled check made by ShowBannerIfPossible.
            if (!_frequencySettings.Enabled)
            {
                Debug.Log("[Banner] Show videos disabled");
                return false;
            }
            
            if (!_videoTimer.TimeToShow())
            {
                Debug.Log("[Banner] Skip video - show time not exceeded");
                return false;
            }
            
            if (_showStats.VideosShown >= _frequencySettings.MaxVideosPerSession)
            {
                Debug.Log("[Banner] Banner video limit reached");
                return false;
            }

            // Taken from storage only after the timer and limit checks pass. Null when storage has
            // nothing to give.
            _banner = _storage.GetVideoToShow();
            if (_banner == null)
            {
                Debug.Log("[Banner] No videos to show");
                return false;
            }
            
            // The timer resets before the show attempt, so the interval restarts even if Show
            // throws.
            _videoTimer.Reset();

            // These handlers stay attached to this banner until OnBannerClosed, or a failed Show, removes them.
            _banner.Closed += OnBannerClosed;
            _banner.InternetNotReachable += OnInternetNotReachable;
            _banner.PageOpened += OnPageOpened;
            
            // A fresh root is made from the prefab for each show. Show fills it, and
            // BannerShownRef receives it.
            GameObject bannerRoot = Instantiate(_bannerPrefab);
            try
            {
                _banner.Show(parentalControl, bannerRoot);
                // Counted only if Show returns without throwing.
                _showStats.VideosShown++;
            }
            catch (Exception e)
            {
                Debug.LogError($"[Banner] Exception: {e}");
                if (_bannerPrefab != null)
                {
                    Destroy(bannerRoot);
                }
                // Nothing was shown: the handlers leave the banner and no shown event is raised.
                _banner.Closed -= OnBannerClosed;
                _banner.InternetNotReachable -= OnInternetNotReachable;
                _banner.PageOpened -= OnPageOpened;
                return false;
            }

            BannerShown?.Invoke(_banner.Id);            
            BannerShownRef?.Invoke(_banner.Id, bannerRoot);
            
            return true;
        }
        
        private bool TryToShowBanner(IParentalControl parentalControl)
        {
            if (!_frequencySettings.Enabled)
            {
                Debug.Log("[Banner] Show banners disabled");
                return false;
            }
            
            if (!_bannerTimer.TimeToShow())
            {
                Debug.Log("[Banner] Skip banner - show time not exceeded");
                return false;
            }
            
            _banner = _storage.GetBannerToShow();
            if (_banner == null)
            {
                Debug.Log("[Banner] No banners to show");
                return false;
            }
            
            if (_showStats.BannersShown >= _frequencySettings.MaxBannersPerSession)
            {
                Debug.Log("[Banner] Banner display limit reached");
                return false;
            }
            
            // Reset before Show, as in the video path.
            _bannerTimer.Reset();

            _banner.Closed += OnBannerClosed;
            _banner.InternetNotReachable += OnInternetNotReachable;
            _banner.PageOpened += OnPageOpened;
            
            GameObject bannerRoot = Instantiate(_bannerPrefab);
            try
            {
                _banner.Show(parentalControl, bannerRoot);
                _showStats.BannersShown++;
            }
            catch (Exception e)
            {
                Debug.LogError($"[Banner] Exception: {e}");
                if (_bannerPrefab != null)
                {
                    Destroy(bannerRoot);
                }
                _banner.Closed -= OnBannerClosed;
                _banner.InternetNotReachable -= OnInternetNotReachable;
                _banner.PageOpened -= OnPageOpened;
                return false;
            }

            BannerShown?.Invoke(_banner.Id);
            BannerShownRef?.Invoke(_banner.Id, bannerRoot);
            return true;
        }

        /// <summary>
        /// Runs once, from the surviving instance's Awake, before any show. IAPManager.Instance
        /// must be reachable at this point. A missing prefab is logged, but setup continues.
        /// </summary>
        private void Init()
        {
            Debug.Log("[Banner] Initializing banner system");

            if (_bannerPrefab == null)
            {
                Debug.LogError("[Banner] Banner prefab not set!", this);
            }

            PictureCache.Init();
            
            _storage = new BannerStorage();

            // Searched only once, so a network component created later is never used.
            _external = TryToFindExternalNetwork();

            if (_external != null)
            {
                _external.Init();
                // Shown drives the external timer and count. Closed is relayed as BannerClosed.
                _external.Shown += OnExternalAdShown;
                _external.Closed += OnExternalAdClosed;
            }

            IAPManager.Instance.PurchaseSucceeded += OnPurchaseSucceeded;
            IAPManager.Instance.RestoreSucceeded += OnRestoreSucceeded;
        }

        private void OnPageOpened()
        {
            DispatchEvent(PageOpened);
        }

        private void OnInternetNotReachable()
        {
            DispatchEvent(InternetNotReachable);
        }

        private void OnBannerClosed()
        {
            // Detaches from the closed banner, so showing the same Banner object again does not
            // attach the handlers twice.
            _banner.Closed -= OnBannerClosed;
            _banner.InternetNotReachable -= OnInternetNotReachable;
            _banner.PageOpened -= OnPageOpened;
            DispatchEvent(BannerClosed);
        }
        
        private void UpdateBanners()
        {
            // Runs as a coroutine on this object and passes the result to OnFrequencyReceived.
            StartCoroutine(FrequencySettings.DownloadBannerFrequency(OnFrequencyReceived)); 
        }
        
        private IExternalAdvertisingNetwork TryToFindExternalNetwork()
        {
            // Returns the first active scene component that implements the interface. With
            // several, which one comes first is not defined.
            MonoBehaviour[] components = FindObjectsOfType<MonoBehaviour>();
            foreach (var c in components)
            {
                var external = c as IExternalAdvertisingNetwork;
                if (external != null)
                {
                    Debug.Log($"[Banner] Found external network: {c.GetType()}");
                    return external;
                }
            }
            
            return null;
        }

        private void OnFrequencyReceived(FrequencySettings settings)
        {
            // Stored even when disabled, so a disabled download turns all ads off. Intervals and
            // the banner info download change only when enabled.
            _frequencySettings = settings;
            Debug.Log("[Banner] Frequency settings received: " + _frequencySettings.ToString());
            if (!_frequencySettings.Enabled)
            {
                return;
            }

            // Intervals are in minutes: IntervalBetweenBanners of 3 gives a three-minute gap
            // between banners.
            _bannerTimer.Timeout = TimeSpan.FromMinutes(settings.IntervalBetweenBanners);
            _videoTimer.Timeout = TimeSpan.FromMinutes(settings.IntervalBetweenVideos);
            // Every enabled download, including each one on resume, starts another banner info
            // download into the same storage.
            StartCoroutine(BannerInfoDownloader.DownloadBannerInfo(_storage));
            
            _externalTimer.Timeout = TimeSpan.FromMinutes(settings.IntervalBetweenExternals);
        }

        private void OnExternalAdShown()
        {
            // External shows are counted only when the network raises Shown.
            _externalTimer.Reset();
            _showStats.ExternalsShown++;
        }
        
        private void OnExternalAdClosed()
        {
            DispatchEvent(BannerClosed);
        }

        private void DispatchEvent(Action evt)
        {
            // Raising through this method does nothing when an event has no subscribers.
            evt?.Invoke();
        }
        
        private bool IsSomethingPurchased()
        {
            // With the setting off, purchases never block external ads.
            if (!_disableExternalAdOnPurchase)
            {
                return false;
            }
            
            // A missing key reads as 0, which means nothing purchased.
            return PlayerPrefs.GetInt(AdDisabled, 0) == 1;
        }

        private void OnPurchaseSucceeded(IProduct obj)
        {
            // Any product sets the flag, and it is saved at once. Nothing in this code clears it.
            PlayerPrefs.SetInt(AdDisabled, 1);
            PlayerPrefs.Save();
        }

        private void OnRestoreSucceeded()
        {
            CheckIfAnythingPurchased();
        }

        private void CheckIfAnythingPurchased()
        {
            var products = IAPManager.Instance.GetProducts();
            if (products == null)
            {
                return;
            }
            
            foreach (var product in products)
            {
                if (product.IsPurchased)
                {
                    OnPurchaseSucceeded(product);
                    // One purchased product is enough to set the flag, so the loop stops.
                    break;
                }
            }
        }
        
        #endregion
    }
}
