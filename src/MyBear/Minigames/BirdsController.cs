/*
 * Runs a birds minigame session. It keeps score, money and hearts, steps through the configured
 * levels and times each round with the progress slider. It also moves between rounds with the
 * curtains and grants a timed immortality after a continue. Start sets the counters and calls
 * Init(true), which raises the curtains. OnCurtainsUpCompleted then starts the slider, unless a
 * tutorial is running. When the slider is full, EndRound ends the round at once and
 * OnCurtainsDownCompleted pays the level reward, advances the level and calls Init again. Losing
 * the last heart sets IsGameOver, which pauses the slider and event controller until Continue or
 * Restart.
 */
using System;
using Config.Minigames.Birds;
using DG.Tweening;
using DRARITEC.Audio;
using MyBear.Hints;
using MyBear.Ui.Common;
using MyBear.UI.View;
using UnityUi.Localization;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace MyBear.Minigames
{
    public class BirdsController : MinigameBase
    {
        public enum EndLevelReason
        {
            ForceRestart,
            DebugStartLevel,
            Default
        }

        /// <summary>
        /// Upper bound for MistakesLeft; the setter clamps larger values, so the configured
        /// starting count is capped at 5.
        /// </summary>
        public const int MaxMistakesCount = 5;

        public const int TutorialPointerOrder = 7;

        [SerializeField]
        private AnimatedNumberText _textScore = null;
        [SerializeField]
        private Text _textMaxScore = null;
        [SerializeField]
        private GameObject _newMaxScore = null;
        [SerializeField]
        private AnimatedNumberText _textMoney = null;
        [SerializeField]
        private Hearts _hearts = null;
        [SerializeField]
        private UiTextCodeLocalizer _textLevel = null;
        [SerializeField]
        private AnimatedSlider _sliderProgress = null;
        [SerializeField]
        private RotatingCoin _coin = null;
        [SerializeField]
        private TutorialPointer _tutorialPointerPrefab = null;

        private SweetsController _sweetsController;
        private EventController _eventController;

        private BirdsParams _birdsParams;

        private BirdsConfig _config;
        /// <summary>
        /// Per-level copy of _config scaled by the level's GameSpeedMultiplier; it is rebuilt by
        /// InitFromConfig and stays null until the first Init.
        /// </summary>
        private BirdsConfig _multipliedConfig;
        private Curtains _curtains;

        private Tweener _immortalityTweener;

        private bool _isTutorialOver;
        private bool _isImmortal;
        private bool _isGameOver;

        private int _mistakesLeft;

        private int _levelIndex;
        private int _moneyLevel;

        private int _mistakes;
        private int _rounds;
        private int _score;
        private int _money;


        private Action<int, bool> _levelStarted = (a, b) => { };
        private Action<bool> _levelEnded = a => { };

        [Dependency]
        public ParametrHintController ParametrHintController { get; set; }

        public Action<int, bool> LevelStarted
        {
            get => _levelStarted;
            set => _levelStarted = value;
        }

        public Action<bool> LevelEnded
        {
            get => _levelEnded;
            set => _levelEnded = value;
        }

        public TutorialPointer TutorialPointerPrefab => _tutorialPointerPrefab;

        public bool IsTutorial => _isTutorialOver == false;

        /// <summary>
        /// Remaining hearts, despite the name.
        /// </summary>
        public int MistakesLeft
        {
            get => _mistakesLeft;

            set
            {
                // Once the game is over, heart changes are ignored until Continue or Restart
                // clears IsGameOver.
                if (IsGameOver)
                {
                    return;
                }

                // Only the top is clamped; reaching 0 triggers the ad offer, which sets
                // IsGameOver, so later decrements are dropped and the value does not go negative
                // through DecreaseMistakes. Example: 1 heart, one miss, 0, game over.
                _mistakesLeft = Mathf.Min(value, MaxMistakesCount);
                if (_mistakesLeft == 0)
                {
                    OfferWatchAdd();
                }
                _hearts.Init(_mistakesLeft);
            }
        }

        protected override int Score
        {
            get => _score;
            set
            {
                // Zero resets the text directly; Start assigns 0 before _multipliedConfig exists,
                // and this branch does not touch it.
                if (value == 0)
                {
                    _textScore.SetValue(0);
                }
                else
                {
                    // Animates only the difference, so adding 10 to 40 runs the counter from 40 to
                    // 50 over BarChangeTime.
                    _textScore.AddValue(value - _score, _multipliedConfig.BarChangeTime);
                }

                _score = value;

                // Beating the stored best writes through MaxScore into _birdsParams, updates the
                // label and shows the new-record marker.
                if (_score > MaxScore)
                {
                    NewRecord = true;
                    MaxScore = _score;
                    _newMaxScore.SetActive(true);
                }
            }
        }

        protected override int MaxScore
        {
            get => _birdsParams.MaxScore;
            set
            {
                _birdsParams.MaxScore = value;
                _textMaxScore.text = value.ToString();
            }
        }

        protected override int Money
        {
            get => _money;
            set
            {
                // The delta is taken before _money changes; as with Score, zero skips the animated
                // path that needs _multipliedConfig.
                var delta = value - _money;

                if (value == 0)
                {
                    _textMoney.SetValue(0);
                }
                else
                {
                    _textMoney.AddValue(delta, _multipliedConfig.BarChangeTime);
                }

                _money = value;
            }
        }

        protected override int Rounds
        {
            get => _rounds;
            set
            {
                _rounds = value;

                // The label is blank during the tutorial; otherwise it is one-based, so Rounds 0
                // shows 1.
                if (IsTutorial)
                {
                    _textLevel.GetComponent<Text>().text = string.Empty;
                }
                else
                {
                    _textLevel.Localize((_rounds + 1).ToString());
                }
            }
        }

        protected override string NameForStat => "MiniGame_Moles";

        private int CompletionTime => _config.Levels[_levelIndex].CompletionTime;

        private bool IsGameOver
        {
            get { return _isGameOver; }
            // Pausing follows the flag both ways, but only the true branch touches the slider
            // subscription; Continue re-subscribes explicitly and Restart gets a new one through
            // the next round's SetupProgressSlider.
            set
            {
                _isGameOver = value;
                PauseGame(value);

                if (value)
                {
                    StopImmortalMode();

                    _sliderProgress.MaxValueReached -= OnMaxSliderValueReached;
                }
            }
        }

        public void Shake()
        {
            var shakeParams = _config.ShakeParams;

            transform.DOShakePosition(
                shakeParams.Duration,
                shakeParams.Strength,
                shakeParams.Vibrato,
                shakeParams.Randomness,
                false,
                false)
                .SetEase(Ease.Linear);
        }

        /// <summary>
        /// Misses do not cost a heart while the curtains are moving or during immortality.
        /// </summary>
        public void DecreaseMistakes()
        {
            if (_curtains.IsActive)
            {
                return;
            }

            if (_isImmortal)
            {
                return;
            }

            --MistakesLeft;
            PlaySound(Sound.SFX0108_HeartMinus);
        }

        /// <summary>
        /// A gained heart is ignored while the curtains are active and is clamped to
        /// MaxMistakesCount by the setter.
        /// </summary>
        public void IncreaseMistakes()
        {
            if (_curtains.IsActive == false)
            {
                ++MistakesLeft;
                PlaySound(Sound.SFX0107_HeartPlus);
            }
        }

        public void AddScore(int score)
        {
            if (IsGameOver)
            {
                return;
            }

            // No points are scored with zero hearts, even in the moment before IsGameOver is set.
            if (MistakesLeft != 0)
            {
                Score += score;
            }
        }

        public void AddMoney(Vector3 coinPosition, int money)
        {
            if (IsGameOver)
            {
                return;
            }

            // The game-over and heart checks happen only when the coin spawns; the money is added
            // when the flight finishes, and then the coin object is destroyed.
            if (MistakesLeft != 0)
            {
                var coin = Instantiate(_coin, coinPosition, default(Quaternion), transform);
                coin.Move(_textMoney.transform.position, _multipliedConfig.CoinFlightTime, () =>
                {
                    AddMoney(money);
                    Destroy(coin.gameObject);
                });
            }
        }

        /// <summary>
        /// Success stores the completed flag and restarts the count at 0. Failure reassigns Rounds
        /// only to refresh the label, which now shows the round number instead of being blank. The
        /// slider is started here because OnCurtainsUpCompleted skipped it while the tutorial was
        /// running.
        /// </summary>
        public void CloseTutorial(bool isSuccess)
        {
            _isTutorialOver = true;

            if (isSuccess == false)
            {
                Rounds = Rounds;
            }
            else
            {
                _birdsParams.IsTutorialCompleted = true;
                Rounds = 0;
            }

            ResetProgressSlider();
            SetupProgressSlider();
        }

        public void EndRound(EndLevelReason reason = EndLevelReason.Default)
        {
            // A request made while the curtains are active is dropped. Default rounds end without
            // curtains; restart and debug ends lower them first.
            if (_curtains.IsActive == false)
            {
                if (reason == EndLevelReason.Default)
                { // Instant end
                    OnCurtainsDownCompleted(reason, false);
                }
                else
                { // Animating curtains before end
                    SendCurtainsDown(reason);
                }
            }
        }

        protected override void Start()
        {
            // Global
            base.Start();
            UiController.SetOverrideCanvasFlag(true);
            UiController.UiMode3D(RenderMode.ScreenSpaceCamera, true);
            _levelIndex = 0;
            ParametrHintController.CanShowBubbleCommon = false;

            // Local
            _config = ConfigProviderProxy.ConfigProvider.BirdsConfig;
            _birdsParams = GameStateProvider.GameState.MinigamesParams.BirdsParams;
            _curtains = GetComponent<Curtains>();
            _sweetsController = GetComponentInChildren<SweetsController>();
            _sweetsController.Init();
            _eventController = GetComponentInChildren<EventController>();
            _eventController.Init(this);
            var balloonController = GetComponentInChildren<BalloonsController>();
            balloonController.Init(this);

            _newMaxScore.SetActive(false);
            // Set before Rounds so the round label already reflects whether the tutorial is
            // running.
            _isTutorialOver = _birdsParams.IsTutorialCompleted;
            Score = 0;
            Money = 0;
            Rounds = 0;
            MistakesLeft = _config.FatalMistakesCount;
            _textMaxScore.text = MaxScore.ToString();

            Init(true);
        }

        protected override void Restart()
        {
            // Clears the game-over pause first; the reset itself happens in
            // OnCurtainsDownCompleted after the curtains come down.
            IsGameOver = false;

            SendGameEndedEvent();

            EndRound(EndLevelReason.ForceRestart);
        }

        protected override void Continue()
        {
            IsGameOver = false;
            _sliderProgress.MaxValueReached += OnMaxSliderValueReached;
            // Continuing refills all hearts and re-adds the slider handler that IsGameOver
            // removed.
            MistakesLeft = MaxMistakesCount;

            // Stop comes first because RunImmortalMode returns early while a tweener exists, so a
            // fresh full-length immortality starts.
            StopImmortalMode();
            RunImmortalMode();
        }

        protected override void OfferWatchAdd()
        {
            IsGameOver = true;
            base.OfferWatchAdd();
        }

        protected override void ShowResults()
        {
            IsGameOver = true;
            _sliderProgress.StopAddition();
            base.ShowResults();
        }

        protected override void CloseGame()
        {
            base.CloseGame();
            
            // Global
            UiController.UiMode2D();
            UiController.SetOverrideCanvasFlag(false);
            ParametrHintController.CanShowBubbleCommon = true;
            GetComponent<Window>().Hide();
        }

        private void PauseGame(bool isPaused)
        {
            _sliderProgress.PauseAddition(isPaused);
            _eventController.PauseGame(isPaused);
        }

        #region Level ends

        private void SetupProgressSlider()
        {
            // Fills the slider from 0 to 1 over the level's CompletionTime seconds; reaching 1
            // ends the round through OnMaxSliderValueReached.
            _sliderProgress.AddValue(1.0f, CompletionTime);
            _sliderProgress.MaxValueReached += OnMaxSliderValueReached;
        }

        private void ResetProgressSlider()
        {
            _sliderProgress.StopAddition();
            _sliderProgress.Slider.minValue = 0;
            _sliderProgress.Slider.maxValue = 1.0f;

            _sliderProgress.SetValue(0);
        }

        private void OnMaxSliderValueReached(AnimatedSlider slider)
        {
            // Unsubscribes before ending the round, so one full slider ends exactly one round; the
            // next SetupProgressSlider subscribes again.
            slider.MaxValueReached -= OnMaxSliderValueReached;
            EndRound(EndLevelReason.Default);
        }

        #endregion

        #region Level starts

        /// <summary>
        /// After the curtains come down, they are raised and the level starts when they are up;
        /// otherwise the level starts immediately.
        /// </summary>
        private void Init(bool wasCurtainsDown)
        {
            InitFromConfig();
            ResetProgressSlider();

            if (wasCurtainsDown)
            {
                _curtains.Up(() => OnCurtainsUpCompleted(true));
            }
            else
            {
                OnCurtainsUpCompleted(false);
            }
        }

        private void InitFromConfig()
        {
            // Reads the current level's reward and speed multiplier, then builds a new scaled
            // config and passes it to the sweets and event controllers.
            var level = _config.Levels[_levelIndex];

            _moneyLevel = level.CompletionReward;

            float multiplier = _config.Levels[_levelIndex].GameSpeedMultiplier;
            // Destroys the scaled instance created for the previous level before replacing it.
            if (_multipliedConfig != null)
                Destroy(_multipliedConfig);
            _multipliedConfig = ScriptableObject.CreateInstance<BirdsConfig>();
            _multipliedConfig.UpdateConfig(_config, multiplier);

            _sweetsController.UpdateConfig(_multipliedConfig);
            _eventController.UpdateConfig(_multipliedConfig);
        }

        #region Curtains callbacks

        private void SendCurtainsDown(EndLevelReason reason)
        {
            _curtains.Down(() => OnCurtainsDownCompleted(reason, true));
        }

        private void OnCurtainsDownCompleted(EndLevelReason reason, bool areCurtainsDown)
        {
            // Listeners are told whether the curtains are down before the counters change.
            _levelEnded(areCurtainsDown);

            switch (reason)
            {
                case EndLevelReason.ForceRestart:
                    // A restart reloads tutorial state and zeroes every counter; hearts return to
                    // the configured count, capped at 5.
                    _isTutorialOver = _birdsParams.IsTutorialCompleted;
                    Rounds = 0;
                    _levelIndex = 0;
                    Money = 0;
                    Score = 0;
                    MistakesLeft = _config.FatalMistakesCount;
                    _newMaxScore.SetActive(false);
                    break;

                case EndLevelReason.Default:
                    // The previous level's reward is added before _levelIndex moves. After the
                    // last level the index stays put, so with 3 levels index 2 repeats.
                    AddMoney(_moneyLevel);
                    Rounds++;
                    if (_levelIndex < _config.Levels.Count - 1)
                    {
                        _levelIndex++;
                    }
                    break;

                case EndLevelReason.DebugStartLevel:
                    break;
            }

            // Passing the flag on raises the curtains only if they were lowered.
            Init(areCurtainsDown);
        }

        private void OnCurtainsUpCompleted(bool areCurtainsUp)
        {
            _levelStarted(_levelIndex, areCurtainsUp);

            if (IsTutorial == false)
            {
                SetupProgressSlider();
            }
        }

        #endregion

        #endregion

        #region Immortality

        private void RunImmortalMode()
        {
            if (_immortalityTweener != null)
            {
                return;
            }

            // Falls back to the unscaled config when Continue comes before any level has been
            // initialised.
            var config = _multipliedConfig == null ? _config : _multipliedConfig;
            var time = config.ImmortalTime;
            var t = 0.0f;
            _isImmortal = true;
            // Tweens a dummy value from 0 to ImmortalTime over ImmortalTime seconds, used purely
            // as a timer; an ImmortalTime of 3 gives 3 s without heart loss.
            _immortalityTweener = DOTween.To(() => t, value => t = value, time, time).SetEase(Ease.Linear).OnComplete(() =>
            {
                _isImmortal = false;
                StopImmortalMode();
            });
        }

        private void StopImmortalMode()
        {
            if (_immortalityTweener == null)
            {
                return;
            }
            
            _isImmortal = false;
            // Kill(false) does not run OnComplete, so the flag is cleared above.
            _immortalityTweener.Kill(false);
            _immortalityTweener = null;
        }

        #endregion
    }
}
