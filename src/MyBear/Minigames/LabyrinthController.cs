/*
 * Keeps the labyrinth minigame's score, money, mistakes and round display on top of MinigameBase.
 * On each NewLevel from Labyrinth, it looks up the sublevel config from the 1-based level and
 * sublevel indices, refills the mistake allowance and counts a round. HeroMovement reports hits
 * through DecreaseMistakes and pickups through AddCoinMoney; Labyrinth reports completions through
 * AddScore. Score and coins are granted only while mistakes remain. Running out of mistakes offers
 * an ad, and Continue restores five.
 */
using Config.Minigames.Labyrinth;
using MyBear.UI;
using MyBear.UI.View;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using DRARITEC.DormeNo;
using MyBear.Minigames;
using MyBear.Ui.Common;
using UnityUi.Localization;
using UnityEngine.UI;

namespace MyBear.Minigames
{
    public class LabyrinthController : MinigameBase
    {
        [SerializeField] private AnimatedNumberText _textScore;
        [SerializeField] private Text _textMaxScore;
        [SerializeField] private GameObject _newMaxScore;
        [SerializeField] private AnimatedNumberText _textMoney;
        [SerializeField] private UiTextCodeLocalizer _textMistakes;
        [SerializeField] private UiTextCodeLocalizer _textLevel;
        [SerializeField] private AnimatedSlider _sliderProgress;
        [SerializeField] private RotatingCoin _coin;
        [SerializeField] private TutorialPointer _tutorialPointerPrefab;
        [SerializeField] private Hearts _hearts;
        [SerializeField] private Labyrinth _labyrinth;
        
        private int _money;
        private int _score;
        private int _maxScore;
        private int _rounds;
        private int _mistakesLeft;
        private int _levelIndex;
        private int _subLevelIndex;
        private LabyrinthSublevel _subLevelConfig;

        private LabyrinthConfig LabyrinthConfig
        {
            get { return ConfigProviderProxy.ConfigProvider.LabyrinthConfig; }
        }

        public LabyrinthParams LabyrinthParams
        {
            get { return GameStateProvider.GameState.MinigamesParams.LabyrinthParams; }
        }
        
        /// <summary>
        /// Each assignment refreshes the hearts and the label, and reaching exactly zero calls
        /// OfferWatchAdd.
        /// </summary>
        private int MistakesLeft
        {
            get { return _mistakesLeft; }
            set
            {
                _mistakesLeft = value;
                _hearts.Init(value);
                if (_mistakesLeft == 0)
                {
                    OfferWatchAdd();
                }
                _textMistakes.Localize(_mistakesLeft.ToString());
            }
        }

        public void DecreaseMistakes()
        {
            MistakesLeft -= 1;
        }
        

        protected override void Start()
        {
            base.Start();
            _labyrinth.NewLevel += NewLevel;
            _textMoney.SetValue(0);
            _newMaxScore.SetActive(false);
        }

        /// <summary>
        /// Level 1, sublevel 2 maps to Levels[0].Sublevels[1], so the config needs an entry for
        /// every pair Labyrinth can serve.
        /// </summary>
        private void NewLevel()
        {
            _levelIndex = _labyrinth.LevelIndex-1;
            _subLevelIndex = _labyrinth.SubLevelIndex-1;
            _subLevelConfig = LabyrinthConfig.Levels[_levelIndex].Sublevels[_subLevelIndex];
            MistakesLeft = _subLevelConfig.MistakesCount;
            _textMistakes.Localize(_subLevelConfig.MistakesCount.ToString());
            // The Rounds assignment below rewrites this label with the round count, and that is
            // the value left showing.
            _textLevel.Localize(_levelIndex.ToString());
            Rounds += 1;
            // Reassigns the stored best through the setter to refresh its label.
            MaxScore = LabyrinthParams.MaxScore;
        }

        /// <summary>
        /// Adds the current sublevel's CompletionScore while mistakes remain.
        /// </summary>
        public void AddScore(int score)
        {
            if (MistakesLeft != 0)
            {
                Score += _subLevelConfig.CompletionScore;
            }
        }

        protected override int MaxScore
        {
            get { return LabyrinthParams.MaxScore; }
            set
            {
                LabyrinthParams.MaxScore = value;
                _textMaxScore.text = value.ToString();
            }
        }

        protected override string NameForStat
        {
            get { return "MiniGame_Labyrinth"; }
        }

        /// <summary>
        /// Spawns a coin at the money label. The sublevel's CoinScore is credited, and the coin
        /// destroyed, only when the coin's flight ends.
        /// </summary>
        public void AddCoinMoney(int money)
        {
            if (MistakesLeft != 0)
            {
                RotatingCoin coin = Instantiate(_coin, _textMoney.transform.position, new Quaternion(), transform);
                coin.Move(_textMoney.transform.position, LabyrinthConfig.CoinFlightTime, () =>
                {
                    AddMoney(_subLevelConfig.CoinScore);
                    Destroy(coin.gameObject);
                });
            }
        }

        /// <summary>
        /// Zero resets the label at once; other values animate the difference. Example: 3 to 5
        /// animates +2 over BarChangeTime.
        /// </summary>
        protected override int Money {
            get { return _money;}
            set 
            {
                int diff = value - _money;
                if (value == 0)
                {
                    _textMoney.SetValue(0);
                }
                else
                {
                    _textMoney.AddValue(diff, LabyrinthConfig.BarChangeTime);                    
                }
                _money = value;
            }
        }

        /// <summary>
        /// A new best updates MaxScore, which is stored in LabyrinthParams, and shows the record
        /// marker.
        /// </summary>
        protected override int Score {
            get { return _score;}
            set 
            {
                if (value == 0)
                {
                    _textScore.SetValue(0);
                }
                else
                {
                    _textScore.AddValue(value - _score, LabyrinthConfig.BarChangeTime);
                }
                _score = value;
                if (_score > MaxScore)
                {
                    NewRecord = true;
                    MaxScore = _score;
                    _newMaxScore.SetActive(true);
                }
            }
        }

        protected override int Rounds {
            get { return _rounds;}
            set 
            {
                _rounds = value;
                _textLevel.Localize(_rounds.ToString());
            }
        }

        protected override void CloseGame()
        {
            base.CloseGame();
            GetComponent<Window>().Hide();
        }

        /// <summary>
        /// Labyrinth.Restart raises NewLevel synchronously, which increments Rounds, so Rounds is
        /// forced back to 1 afterwards.
        /// </summary>
        protected override void Restart()
        {
            Score = 0;
            Money = 0;
            _newMaxScore.SetActive(false);
            _labyrinth.Restart();
            Rounds = 1;
        }
        protected override void Continue()
        {
            MistakesLeft = 5;
        }
    }
}
