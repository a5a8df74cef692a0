/*
 * Periodically checks the bear's parameters and, when one has dropped to its critical value, shows
 * a bubble window with an icon for it. After InitAfterTutor, a repeating timer calls OnNext every
 * TimeInterval seconds. OnNext picks the most urgent hint, and ShowHint stops the timer, opens the
 * window and starts a hide timer that hides it after Duration seconds. When the window raises
 * Close, the periodic check starts again, and an environment change after the tutorial restarts it
 * too. The two CanShowBubble flags are set from outside and gate every display.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Animation.Character;
using Config.MyBearConfig.Hints;
using DRARITEC.Generic.Extensions;
using MyBear.Character;
using MyBear.Eat;
using MyBear.Enums;
using MyBear.GameState;
using MyBear.Ui;
using MyBear.UI;
using MyBear.UI.View;
using UniRx;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;
using Purity = MyBear.Character.Purity;

namespace MyBear.Hints
{
    public class ParametrHintController : AnimationStateChange
    {
        /// <summary>
        /// Most recently chosen hint; cleared once its window is shown.
        /// </summary>
        private ParametrHint _hintToSHow;
        private ParametrHint _fatigueHint;
        private ParametrHint _purityHint;
        private ParametrHint _purityFaceHint;
        private ParametrHint _happinesHint;
        private ParametrHint _hungerHint;
        private Window _hintWindow;
        /// <summary>
        /// Repeating check subscription; disposed while a hint is on screen.
        /// </summary>
        private IDisposable _showTimer;
        /// <summary>
        /// Delay that hides the current window; disposing it early also hides the window through
        /// DoOnCancel.
        /// </summary>
        private IDisposable _hideTimer;
        [Dependency]
        public PrefabProviderProxy PrefabProvider { get; set; }

        [Dependency]
        public ConfigProviderProxy ConfigProviderProxy { private get; set; }

        [Dependency]
        public UiController UiController { get; set; }

        [Dependency]
        public EnvironmentStateController StateController { get; set; }

        [Dependency]
        public GameStateProvider StateProvider { get; set; }

        /// <summary>
        /// Both this flag and CanShowBubbleCommon must be true for a hint to appear; otherwise the
        /// check is simply rescheduled.
        /// </summary>
        public bool CanShowBubbleFromAnimation { get; set; }

        public bool CanShowBubbleCommon { get; set; }

        /// <summary>
        /// Caches the five configured hints; must run before the timer first fires, since OnNext
        /// passes these fields to CheckParametr.
        /// </summary>
        public void InitAfterTutor()
        {
            _fatigueHint = ConfigProviderProxy.ParametrHintConfig.FatigueHint;
            _purityHint = ConfigProviderProxy.ParametrHintConfig.PurityHint;
            _purityFaceHint = ConfigProviderProxy.ParametrHintConfig.PurityFaceHint;
            _happinesHint = ConfigProviderProxy.ParametrHintConfig.HappinessHint;
            _hungerHint = ConfigProviderProxy.ParametrHintConfig.HungerHint;
            CanShowBubbleCommon = true;
            StartTimer();
        }

        private void StartTimer()
        {
            // No checks run in these four environments; the timer stays stopped until RestartTimer
            // is called from another environment.
            if (EnvironmentStateController.CurrentState != EnviromentEnum.Customroom
                && EnvironmentStateController.CurrentState != EnviromentEnum.Grow
                && EnvironmentStateController.CurrentState != EnviromentEnum.Bath
                && EnvironmentStateController.CurrentState != EnviromentEnum.Wath)
            {
                _showTimer = TimerObs();
            }
        }

        private IDisposable TimerObs()
        {
            // The delayed single value completes after TimeInterval seconds and Repeat
            // resubscribes, so OnNext runs once per interval until disposed; AddTo ties the
            // subscription to this component's lifetime.
            return Observable.Repeat(Observable.Delay(Observable.ReturnUnit(), TimeSpan.FromSeconds(Config.TimeInterval))).Subscribe(OnNext)
                .AddTo(this);
        }

        private void OnNext(Unit unit)
        {
            var hints = new List<ParametrHint>();
            CheckParametr(GameStateProvider.Happiness, _happinesHint, hints);
            CheckParametr(GameStateProvider.Fatigue, _fatigueHint, hints);
            CheckParametr(GameStateProvider.Purity, _purityHint, hints);
            CheckParametr(GameStateProvider.PurityFace, _purityFaceHint, hints);
            CheckParametr(GameStateProvider.Hunger, _hungerHint, hints);
            // Lower Priority wins; OrderBy is stable, so on a tie the earlier check above is
            // chosen, e.g. Happiness over Hunger. Null when no parameter is at or below its
            // critical value.
            _hintToSHow = hints.OrderBy(x => x.Priority).FirstOrDefault();

            if (_hintToSHow != null)
            {
                ShowHint(_hintToSHow);
            }
        }

        private ParametrHintConfig Config
        {
            get { return ConfigProviderProxy.ParametrHintConfig; }
        }

        /// <summary>
        /// Before the tutorial is complete, environment changes are ignored; InitAfterTutor starts
        /// the first timer.
        /// </summary>
        protected override void OnChangeEnviroment(EnviromentEnum env)
        {
            if (StateProvider.GameState.TuttorialComplete)
            {
                RestartTimer();
            }
        }

        public void RestartTimer()
        {
            StopTimer();
            StartTimer();
        }

        /// <summary>
        /// Also cancels any hint currently showing, through HideHint.
        /// </summary>
        public void StopTimer()
        {
            if (_showTimer != null)
            {
                _showTimer.Dispose();
            }
            HideHint();
        }

        private void HideHint()
        {
            if (_hideTimer != null)
            {
                // Detached first so that, if hiding the window raises Close, it does not re-enter
                // RestartTimer while this stop is in progress.
                _hintWindow.Close -= HintWindowOnClose;
                _hideTimer.Dispose();
            }
        }

        private void CheckParametr(Parametr parametr, ParametrHint parametrHint, List<ParametrHint> hints)
        {
            // Inclusive: a value exactly equal to CritValue already triggers the hint.
            if (parametr.Value <= parametrHint.CritValue)
            {
                hints.Add(parametrHint);
            }
        }

        private void ShowHint(ParametrHint hintToSHow)
        {
            // Stops the repeating check from inside its own callback, so no further tick fires
            // while the window is up; the Close handler restarts it.
            StopTimer();
            // When blocked, the check is rescheduled with a fresh interval instead of showing
            // anything.
            if (!CanShowBubbleFromAnimation || !CanShowBubbleCommon)
            {
                RestartTimer();
                return;
            }
            Window window = UiController.ShowWindow<Window>(PrefabProvider.PrefabProvider.ParametrHint,
                new ShowParams()
                {
                    PutInStack = false,
                    DownLayer = true,
                    BlockNewLevelShow = false,
                    BlockVoiceListener = false,
                    BlockAnimationSounds = false,
                    ChangeStateToEmpty = false,
                    HidePreviousWindows = false,
                    AllowReplayKit = true
                });
            _hintWindow = window;
            _hintWindow.Close += HintWindowOnClose;
            var parametrHintView = window.GetComponent<ParametrHintView>();
            parametrHintView.SetAgePos(GameStateProvider.Age);
            var image = parametrHintView.Sprite;
            image.sprite = null;
            // Type holds a type name resolved by Type.GetType; Purity and PurityFace share the
            // same sprite, and if the name matches none of the five types the sprite stays null.
            if (Type.GetType(hintToSHow.Type) == typeof(Happiness))
            {
                image.sprite = parametrHintView.Happiness;
            }
            if (Type.GetType(hintToSHow.Type) == typeof(PurityFace))
            {
                image.sprite = parametrHintView.Purity;
            }
            if (Type.GetType(hintToSHow.Type) == typeof(Purity))
            {
                image.sprite = parametrHintView.Purity;
            }
            if (Type.GetType(hintToSHow.Type) == typeof(Fatigue))
            {
                image.sprite = parametrHintView.Fatigue;
            }
            if (Type.GetType(hintToSHow.Type) == typeof(Hunger))
            {
                // Prefers a random owned food without a potion, re-fetched from the eatables
                // config by Id to get its sprite; First throws if that Id is absent from the
                // config.
                var availableFood = GameStateProvider.GameState.ItemsParams.FoodParams.AvailableEat
                    .Where(x => x.Potion == PotionEnum.None).RandomElement();
                if (availableFood != null)
                {
                    availableFood =
                        ConfigProviderProxy.ConfigProvider.EatablesConfig.Eatables.First(
                            x => x.Id == availableFood.Id);
                }
                // Falls back to a random potion-free product from stores already unlocked at the
                // current level.
                Eatable eat = availableFood ?? FindEatablesInStore().RandomElement();
                image.sprite = eat.Sprite;
            }

            _hintToSHow = null;
            // Subscribing runs the "Thinking" handler at once; the window hides either when
            // Duration elapses or when HideHint disposes the subscription early. AddTo disposes it
            // if the hint view's object is destroyed.
            _hideTimer = Observable.Delay(Observable.ReturnUnit(), TimeSpan.FromSeconds(Config.Duration))
                .DoOnSubscribe(() =>
                {
                    SetHandlerSafe("Thinking", true);

                })
                .DoOnCancel(() =>
                {
                    _hintWindow.Hide();
                })
                .DoOnCompleted(() =>
                {
                    _hintWindow.Hide();
                })
                .Subscribe()
                .AddTo(parametrHintView.gameObject);
        }

        private List<Eatable> FindEatablesInStore()
        {
            // A store counts as unlocked when its UnlockLevel is at or below the current level.
            var unlockedFood = ConfigProviderProxy.ConfigProvider.EatConfig.FoodStores.Where(x => x.UnlockLevel <= GameStateProvider.CurrentLevel);
            return unlockedFood.SelectMany(x => x.StoreProducts).Where(x => x.Potion == PotionEnum.None).ToList();
        }

        private void HintWindowOnClose()
        {
            RestartTimer();
        }
    }
}
