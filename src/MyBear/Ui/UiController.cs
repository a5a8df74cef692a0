/*
 * Keeps one persistent UI root that instantiates window prefabs and tracks open windows in role
 * lists. ShowWindow reads a ShowParams, registers the instance in the matching lists and hooks the
 * window's Close event to remove it again. The lists that block levels, grades or animation
 * sounds, or mark the empty state, raise events when their count reaches or leaves zero. The
 * window stack drives the Escape key and the current-window helpers, while windows that hide
 * previous ones deactivate earlier windows until they close. LoadScene fades in, shows a logo with
 * load progress, then opens the main interface once the scene is loaded; Init must run first so
 * the fader exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRARITEC.Audio;
using MyBear.Controllers.Replay;
using MyBear.Extension;
using MyBear.UI;
using MyBear.UI.Enums;
using MyBear.UI.Faders;
using MyBear.UI.View;
using MyBear.UI.View.Replay;
using MyBear.Ui.Interfaces;
using UniRx;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace MyBear.Ui
{
    public class UiController : SceneObject, ISoundPlayer
    {
        #region Fields

        /// <summary>
        /// Base sorting order for overridden window canvases: with no earlier window canvas, the
        /// first overridden window gets 14 + 1 = 15.
        /// </summary>
        const int WindowOverrideOrder = 15;
        
        [SerializeField] private GameObject _faderGo;
        [SerializeField] private SceneFader _runnerFader;
        [SerializeField] private GameObject _startLogo;
        [SerializeField] private GameObject _logoRoot;
        [SerializeField] private Transform _parentalRoot;
        [SerializeField] private Transform _bannerRoot;
        [SerializeField] private GameObject _systemFader;
        [SerializeField] private Camera _3DRenderedCamera;
        [Space]
        [SerializeField] private GameObject _debugButton;

        private IFader _fader;
        private Canvas _canvas;
        private RectTransform _rectTransform;
        private GameObject _logoGo;
        private GameObject _systemFaderGo;
        private GameObject _mainUi;
        private MainInterfaceView _mainUiView;
        private bool _needOverrideCanvasOrder;

        #endregion

        #region Events

        /// <summary>
        /// Holds every window object created by ShowWindow, in creation order; the index math in
        /// ShowAll and AddHidePreviousWindow depends on that order.
        /// </summary>
        private readonly List<GameObject>  _windowObjects          = new List<GameObject>();
        /// <summary>
        /// Holds only windows shown with PutInStack; the last entry is the current window for
        /// Escape and for the Hide, Disable and Enable helpers.
        /// </summary>
        private readonly List<IWindow> _windowStack            = new List<IWindow>();
        /// <summary>
        /// Entries are not removed when a window closes, so CloseOnStateChange skips the ones Unity
        /// already reports as destroyed.
        /// </summary>
        private readonly List<Window>  _hideOnChangeState      = new List<Window>();
        private readonly List<IWindow> _windowsBlockLevel      = new List<IWindow>();
        private readonly List<IWindow> _windowsBlockGrade      = new List<IWindow>();
        private readonly List<IWindow> _windowsBlockVoiceListener          = new List<IWindow>();
        private readonly List<IWindow> _windowsBlockAnimationSounds          = new List<IWindow>();
        private readonly List<IWindow> _windowsChangeStateToEmpty          = new List<IWindow>();
        /// <summary>
        /// Windows that hid earlier ones; the last entry marks where ShowAll starts reactivating.
        /// </summary>
        private readonly List<Window>  _windowsHidingPrevious  = new List<Window>();

        /// <summary>
        /// Initialised with empty handlers so they can be raised without a null check.
        /// </summary>
        public event Action OnBlockLevelWindowsZero = () => { };
        public event Action OnBlockGradeWindowsZero = () => { };
        public event Action<bool> OnBlockAnimationSoundsChanged = (b) => { };
        public event Action<bool> OnChangeStateToEmpty = (b) => { };
        public event Action<bool> OnUiBlockSoundRecorder = (b) => { };

        #endregion

        #region Unity

        /// <summary>
        /// Seconds between load-progress updates pushed to the start logo.
        /// </summary>
        private float _progressBarUpdate = 0.5f;

        public bool IsAnimationSoundsBlocked { get { return _windowsBlockAnimationSounds.Count > 0; } }
        
        public SceneFader RunnerFader { get { return _runnerFader; } }
        [Dependency] public StartLogoController StartLogoController { get; set; }
        [Dependency] public PrefabProviderProxy PrefabProviderProxy { get; set; }
        /// <summary>
        /// Not injected, so it may be null; each use tests it first.
        /// </summary>
        public ReplayKitController ReplayKitController { get; set; }

        /// <summary>
        /// Stores the instance in _logoGo so HideLogo can destroy it and the progress subscription
        /// can be tied to it.
        /// </summary>
        StartLogoView ShowLogo()
        {
            _logoGo = CreateWindow<GameObject>(_startLogo, _logoRoot.transform);
            return _logoGo.GetComponent<StartLogoView>();
        }

        void HideLogo()
        {
            Destroy(_logoGo);
        }

        public Canvas Canvas { get { return _canvas; } }
        public Camera _3DCamera { get { return _3DRenderedCamera; } }
        public float CanvasScale { get { return _rectTransform.localScale.x; } }
        public Vector2 CanvasSize { get { return _rectTransform.sizeDelta; } }
        public IFader Fader { get { return _fader; } }
        public Transform BannerCanvasRoot { get { return _bannerRoot; } }

        public bool IsUiBlockingNewLevel { get { return _windowsBlockLevel.Any(); } }
        public bool IsUiBlockingGradeLevel { get { return _windowsBlockGrade.Any(); } }
        public bool IsUiBlockingVoiceListener { get { return _windowsBlockVoiceListener.Any(); } }

        public override void Awake()
        {
            base.Awake();
            // Keeps this controller, and the windows parented under it, alive across scene loads.
            DontDestroyOnLoad(gameObject);
                
            _rectTransform = GetComponent<RectTransform>();
            _canvas = GetComponent<Canvas>();
        }
        
        /// <summary>
        /// Must be called before LoadScene with a fader and before the game scene finishes loading,
        /// since both use _fader.
        /// </summary>
        public void Init()
        {
            if (_faderGo != null)
            {
                _fader = _faderGo.GetComponent<IFader>();
            }
        }

        void Update()
        {
            // Escape is ignored while the system fader is shown.
            if (!Input.GetKeyDown(KeyCode.Escape) ||
                _systemFaderGo != null)
                return;

            // With no stacked window, Escape quits the application.
            if (!_windowStack.Any())
            {
                Application.Quit();
                return;
            }

            // A stacked IWindow that is not a Window yields null here and falls through to
            // HideCurrentWindow.
            var view = _windowStack.Last() as Window;

            if (view)
            {
                // A handler on the top window takes over Escape completely; otherwise the top
                // window is hidden if it allows it.
                var escHandler = view.GetComponent<IEscButtonHandler>();

                if (escHandler != null)
                {
                    escHandler.OnEscButtonClick();
                    return;
                }
            }

            HideCurrentWindow();
        }

        #endregion
        
        #region Собственные методы

        private void PutInHideList(Window window)
        {
            _hideOnChangeState.Add(window);
        }

        public void CloseOnStateChange()
        {
            foreach (var element in _hideOnChangeState)
            {
                if (element != null)
                    element.Hide();
            }

            _hideOnChangeState.Clear();
        }

        /// <summary>
        /// While this instance exists, Update ignores Escape.
        /// </summary>
        public void ShowSystemFader()
        {
            _systemFaderGo = CreateWindow<GameObject>(_systemFader, _parentalRoot);
        }
        
        /// <summary>
        /// Instantiated directly, so it is not tracked by any window list and gets no canvas
        /// override.
        /// </summary>
        public ParentControllWindow ShowParentWindow()
        {
            return CreateWindow<GameObject>(PrefabProviderProxy.PrefabProvider.ParentalWindow, _parentalRoot).GetComponent<ParentControllWindow>();
        }

        public void HideSystemFader()
        {
            if (_systemFaderGo != null)
                Destroy(_systemFaderGo);
        }
        
        public void SetOverrideCanvasFlag(bool needOverride)
        {
            _needOverrideCanvasOrder = needOverride;
        }

        /// <summary>
        /// With the flag on, this sorts the new window's canvas one above the last created window.
        /// For example, a last window with canvas order 20 gives 21, and no last window or no
        /// Canvas on it gives 15. It runs before the new object joins _windowObjects, so the last
        /// entry is the previous window.
        /// </summary>
        public void OverrideCanvas(GameObject window)
        {
            if (_needOverrideCanvasOrder) {
                var lastWindow = _windowObjects.LastOrDefault();
                var sortingOrder = WindowOverrideOrder - 1;

                if (lastWindow != null) {
                    var canvas = lastWindow.GetComponent<Canvas>();
                    if (canvas != null) {
                        sortingOrder = canvas.sortingOrder;
                    }
                }
                
                var windowCanvas = window.GetComponent<Canvas>();
                if (windowCanvas == null) {
                    // A GraphicRaycaster is added along with the new Canvas so the window still
                    // receives pointer events.
                    windowCanvas = window.AddComponent<Canvas>();
                    window.AddComponent<GraphicRaycaster>();
                }

                windowCanvas.overrideSorting = true;
                windowCanvas.sortingOrder = sortingOrder += 1;
            }
        }

        /// <summary>
        /// Turns on the dedicated camera and makes it the canvas camera; UiMode2D reverts this.
        /// </summary>
        public void UiMode3D(RenderMode renderMode = RenderMode.ScreenSpaceOverlay, bool isOrthographic = false)
        {
            _3DRenderedCamera.enabled = true;
            _canvas.renderMode = renderMode;
            _canvas.worldCamera = _3DRenderedCamera;
            _3DRenderedCamera.orthographic = isOrthographic;
        }
        
        /// <summary>
        /// Places the window under the logo root instead of the main canvas, outside the stack and
        /// hide list; all other ShowParams fields keep their defaults.
        /// </summary>
        public GameObject ShowWindowInFaderCanvas(GameObject original)
        {
            return ShowWindow(original, new Ui.ShowParams()
            {
                PutInStack = false,
                PutInHideList = false,
                DownLayer = false,
            }, _logoRoot.transform);
        }
        
        public T ShowWindowInFaderCanvas<T>(GameObject original) where T : Component
        {
            return ShowWindow<T>(original, new ShowParams()
            {
                PutInStack = false,
                PutInHideList = false,
                DownLayer = false,
            }, _logoRoot.transform);
        }
        
        public T ShowWindow<T>(T original, ShowParams showParams = null, Transform parent = null) where T : Component
        {
            return ShowWindow(original.gameObject, showParams, parent).GetComponent<T>();
        }

        public T ShowWindow<T>(GameObject original, ShowParams showParams = null, Transform parent = null) where T : Component
        {
            return ShowWindow(original, showParams, parent).GetComponent<T>();
        }

        /// <summary>
        /// Instantiates the prefab under parent, or under this controller when parent is null, then
        /// registers it according to showParams, using defaults when it is null. Each registration
        /// hooks the window's Close event to undo it, and Show is called only after all hooks are
        /// attached.
        /// </summary>
        public GameObject ShowWindow(GameObject original, ShowParams showParams = null, Transform parent = null)
        {
            // Throws ArgumentException for a prefab without an IWindow component.
            if (original.GetComponent<IWindow>() == null)
            {
                throw new ArgumentException(
                    string.Format("Object Window must have {0} component.", typeof(IWindow).Name));
            }

            var instantiatedObject = CreateWindow<GameObject>(original, parent ?? transform);

            if (showParams == null)
            {
                showParams = new ShowParams();
            }

            if (showParams.DownLayer)
            {
                // Moves the window to the first sibling so it renders behind its siblings.
                instantiatedObject.transform.SetAsFirstSibling();
            }

            var window = instantiatedObject.GetComponent<Window>();
            
            if (showParams.PutInHideList)
            {
                PutInHideList(window);
            }

            OverrideCanvas(instantiatedObject);

            _windowObjects.Add(instantiatedObject);

            if (showParams.Render3D) {
                UiMode3D();
            }
            
            // Every window leaves _windowObjects when it closes, whatever the other flags are.
            window.Close += () => _windowObjects.Remove(instantiatedObject);

            if (showParams.PutInStack)
            {
                _windowStack.Add(window);
                window.Close += () => _windowStack.Remove(window);
            }

            if (showParams.BlockNewLevelShow)
            {
                _windowsBlockLevel.Add(window);
                window.Close += () => RemoveBlockLevelWindow(window);
            }
            
            if (showParams.BlockGrade)
            {
                _windowsBlockGrade.Add(window);
                window.Close += () => RemoveBlockGradeWindow(window);
            }

            if (showParams.BlockVoiceListener)
            {
                // Raised with true for each voice-blocking window; closing one only shrinks the
                // list.
                OnUiBlockSoundRecorder.SafeInvoke(true);
                _windowsBlockVoiceListener.Add(window);
                window.Close += () => RemoveBlockVoiceListener(window);
            }

            if (showParams.ChangeStateToEmpty)
            {
                AddChangeStateEmptyWindow(window);
            }

            if (showParams.BlockAnimationSounds)
            {
                // Raises true only for the first blocking window; RemoveBlockAnimationSoundsWindow
                // raises false when the last one goes.
                if (_windowsBlockAnimationSounds.Count == 0) OnBlockAnimationSoundsChanged(true);
                _windowsBlockAnimationSounds.Add(window);
                window.Close += () => RemoveBlockAnimationSoundsWindow(window);
            }

            if (showParams.HidePreviousWindows) {
                // Deferred until the window reports that it has been shown.
                window.OnShowed += () => AddHidePreviousWindow(window);
            }

            // When this window does not allow recording, any running replay recording stops. When
            // it allows recording, a replay button is added inside the window, but only while
            // recording.
            if (!showParams.AllowReplayKit) {
                if (ReplayKitController && ReplayKitController.IsRecording) {
                    ReplayKitController.StopRecording();
                }
            }
            else if (showParams.ShowReplayKitButton) {
                if (ReplayKitController && ReplayKitController.IsRecording) {
                    Instantiate(PrefabProviderProxy.PrefabProvider.ReplayKitButtonView, window.transform);
                }
            }

            window.Show();
            
            return instantiatedObject;
        }
        
        public void UiMode2D()
        {
            _canvas.renderMode = RenderMode.ScreenSpaceOverlay;
            _canvas.worldCamera = null;
            _3DRenderedCamera.enabled = false;
        }
        
        /// <summary>
        /// Does nothing when the stack is empty or the top window refuses to hide; removal from the
        /// stack happens through the window's Close handler.
        /// </summary>
        public void HideCurrentWindow()
        {
            if (!_windowStack.Any())
                return;

            var window = _windowStack.Last();

            if (window.CanHide)
            {
                window.Hide();
            }
        }

        public void DisableCurrentWindow()
        {
            if (!_windowStack.Any())
                return;
            
            var window = _windowStack.Last();
            window.Disable();
        }

        public void EnableCurrentWindow()
        { 
            if (!_windowStack.Any())
                return;
            
            var window = _windowStack.Last();
            window.Enable();
        }

        public void LoadScene(GameScenes scene, bool withFader = true)
        {
            // Subscribed before loading starts; the handler unsubscribes itself, so it runs once
            // per LoadScene.
            SceneManager.sceneLoaded += SceneManagerOnSceneLoaded;
            if (withFader)
            {
                // Declared as null first so the lambda can refer to itself and unsubscribe after
                // the first fade-in.
                Action onFadeIn = null;
                onFadeIn = () =>
                {
                    _fader.FadeInComplete -= onFadeIn;
                    SceneLoadProcess(scene);
                };
                _fader.FadeInComplete += onFadeIn;
                _fader.FadeIn();
            }
            else
            {
                SceneLoadProcess(scene);
            }
        }
        
        void SceneLoadProcess(GameScenes scene)
        {
            var logo = ShowLogo();
            StartLogoController.Init(logo);

            // The scene is loaded by the enum value's name.
            var load = SceneManager.LoadSceneAsync(scene.ToString());

            // Repeating a one-shot timer gives a tick every _progressBarUpdate seconds; AddTo ends
            // the subscription when the logo object is destroyed.
            Observable.Repeat(Observable.Timer(TimeSpan.FromSeconds(_progressBarUpdate)))
                .Subscribe(_ => StartLogoController.Progress.OnNext(load.progress))
                .AddTo(_logoGo);
        }
        
        void SceneManagerOnSceneLoaded(Scene scene, LoadSceneMode loadSceneMode)
        {
            SceneManager.sceneLoaded -= SceneManagerOnSceneLoaded;
            // Each load creates a new main interface, kept outside the stack and blocker lists.
            _mainUi = ShowWindow(PrefabProviderProxy.PrefabProvider.MainInterface, new ShowParams()
            {
                PutInStack = false,
                BlockNewLevelShow = false,
                BlockVoiceListener = false,
                BlockAnimationSounds = false,
                ChangeStateToEmpty = false,
                HidePreviousWindows = false,
            });
            _mainUiView = _mainUi.GetComponent<MainInterfaceView>();
            
            // For any other scene the logo stays and no fade-out happens here.
            if (scene.name != GameScenes.GameScene.ToString())
                return;
            
            StartLogoController.Progress.OnNext(1f);
            // After reporting full progress, waits to the end of the frame before removing the
            // logo and fading out.
            Observable.TimerFrame(1, FrameCountType.EndOfFrame).Subscribe(l =>
            {
                HideLogo();
                _fader.FadeOut();
                PlaySound(Sound.SFX0001_Event);
            });
        }

        public void HideAll()
        {
            // Deactivates every tracked window without closing it, so the lists stay unchanged.
            _windowObjects.ForEach(w => w.SetActive(false));
        }

        /// <summary>
        /// Reactivates windows from the latest hiding window to the end. For example, with objects
        /// A, B, C, D and C as the last hiding window, the index is 2, so C and D are shown; with
        /// no hiding window, all four are shown.
        /// </summary>
        public void ShowAll()
        {
            var lastWindow = _windowsHidingPrevious.LastOrDefault();
            var idx = 0;
            
            if (lastWindow != null)
                idx =  _windowObjects.IndexOf(lastWindow.gameObject);
            var range = _windowObjects.GetRange(idx, _windowObjects.Count - idx);
            
            foreach (var go in range)
                go.SetActive(true);
        }

        public void HideParts(bool isOn)
        {
            if (_mainUiView != null)
                _mainUiView.SetHideable(isOn);
        }
        
        /// <summary>
        /// Requires an earlier scene load, which creates _mainUi.
        /// </summary>
        public void HideMainInterface()
        {
            _mainUi.SetActive(false);
        }
        
        public void ShowMainInterface()
        {
            _mainUi.SetActive(true);
        }

        public GameObject MainInterfaceGo { get { return _mainUi; } }
        
        #endregion

        #region ISoundPlayer

        public void PlaySound(Sound sound)
        {
            sound.Play();
        }

        #endregion
        
        private T CreateWindow<T>(T original, Transform parent) where T : Object
        {
            return Instantiate(original, parent);
        }
        
        /// <summary>
        /// Raises OnChangeStateToEmpty(true) on the first entry and false when the last one is
        /// removed.
        /// </summary>
        private void AddChangeStateEmptyWindow(IWindow window)
        {
            if (_windowsChangeStateToEmpty.Count == 0)
                OnChangeStateToEmpty(true);

            _windowsChangeStateToEmpty.Add(window);
            window.Close += () => RemoveChangeStateEmptyWindow(window);
        }
        
        /// <summary>
        /// Deactivates windows from the previous hiding window up to, but not including, this one.
        /// For example, with A, B, C, D, no earlier hiding window and D showing, A, B and C are
        /// hidden; with B as the earlier one, B and C are hidden.
        /// </summary>
        private void AddHidePreviousWindow(Window window)
        {
            var lastWindow = _windowsHidingPrevious.LastOrDefault();
            var idx0 = 0;

            if (lastWindow != null)
                idx0 = _windowObjects.IndexOf(lastWindow.gameObject);
            var idx1 = _windowObjects.IndexOf(window.gameObject);
            var range = _windowObjects.GetRange(idx0, idx1 - idx0);
            foreach (var go in range)
                go.SetActive(false);
            
            _windowsHidingPrevious.Add(window);
            window.Close += () => RemoveHidePreviousWindow(window);
        }
        
        private void RemoveChangeStateEmptyWindow(IWindow window)
        {
            _windowsChangeStateToEmpty.Remove(window);
            if (_windowsChangeStateToEmpty.Count == 0) OnChangeStateToEmpty(false);
        }

        private void RemoveHidePreviousWindow(Window window)
        {
            _windowsHidingPrevious.Remove(window);
            // Reactivates from the new last hiding window onward, bringing back what the closed
            // window hid.
            ShowAll();
        }

        private void RemoveBlockLevelWindow(IWindow window)
        {
            _windowsBlockLevel.Remove(window);
            // OnBlockLevelWindowsZero fires each time the list becomes empty.
            if (_windowsBlockLevel.Count == 0) OnBlockLevelWindowsZero();
        }
        
        private void RemoveBlockGradeWindow(IWindow window)
        {
            _windowsBlockGrade.Remove(window);
            
            // The zero check waits to the end of the frame, so a grade-blocking window added
            // before then keeps the event from firing.
            Observable.TimerFrame(1, FrameCountType.EndOfFrame).Subscribe(l =>
            {
                if (_windowsBlockGrade.Count == 0) OnBlockGradeWindowsZero();
            });
        }

        /// <summary>
        /// Only updates the list; IsUiBlockingVoiceListener reads its count.
        /// </summary>
        private void RemoveBlockVoiceListener(IWindow window)
        {
            _windowsBlockVoiceListener.Remove(window);
        }
        
        private void RemoveBlockAnimationSoundsWindow(IWindow window)
        {
            _windowsBlockAnimationSounds.Remove(window);
            if (_windowsBlockAnimationSounds.Count == 0) OnBlockAnimationSoundsChanged(false);
        }
    }
}
