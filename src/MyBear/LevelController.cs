/*
 * Turns experience into levels and levels into rewards. Init reads the level table and subscribes
 * to experience changes; when experience reaches the current threshold, OnLevelInc raises the
 * level, queues a reward and pushes the spent experience back as a negative delta on the same
 * subject. Queued rewards are paid either when the experience slider reaches the new level or,
 * after the screen fader finishes, whenever no window blocks level rewards. GiveReward pays money,
 * unlocks clothes, upgrades and food stores for that level and adds sticker packs.
 */
using System;
using System.Linq;
using MyBear.Album;
using MyBear.Character;
using MyBear.Config;
using MyBear.Eat;
using MyBear.GameState;
using MyBear.Stat;
using MyBear.Ui;
using MyBear.UI;
using MyBear.UI.View.Experience;
using UniRx;
using UniRx.Triggers;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.UI;
using Experience = MyBear.Character.Experience;
using Level = MyBear.Config.Level;

namespace MyBear
{
    public class LevelController : SceneObject
    {
        private LevelsConfig _config;
        private readonly ISubject<float> _expChangedSubject = new Subject<float>();
        /// <summary>
        /// Experience needed for the next level; 0 at the last level.
        /// </summary>
        private int _toNextLevel;
        /// <summary>
        /// Emits the new level number right after a level-up, before its reward is paid.
        /// </summary>
        private readonly ISubject<int> _lvlChangedSubject = new Subject<int>();
        /// <summary>
        /// Emits the level whose reward is about to be given; Init routes each value to GiveReward.
        /// </summary>
        private readonly ISubject<int> _lvlVisuallyChangedSubject = new Subject<int>();
        private readonly ISubject<int> _lvlRewardSubject = new Subject<int>();

        [Dependency]
        public ConfigProviderProxy ConfigProviderProxy { get; set; }

        [Dependency]
        public GameStateProvider GameStateProvider { get; set; }

        [Dependency]
        public AlbumStickerRandomizer AlbumStickerRandomizer { get; set; }

        [Dependency]
        public UiController UiController { get; set; }

        public int ToNextLevel
        {
            get { return _toNextLevel; }
        }

        public ISubject<float> ExpChangedSubject
        {
            get { return _expChangedSubject; }
        }

        public ISubject<int> LvlChangedSubject
        {
            get { return _lvlChangedSubject; }
        }

        public ISubject<int> LvlVisuallyChangedSubject
        {
            get { return _lvlVisuallyChangedSubject; }
        }

        public ISubject<int> LvlRewardSubject
        {
            get { return _lvlRewardSubject; }
        }

        public Experience Experience
        {
            get { return GameStateProvider.Experience; }
        }

        /// <summary>
        /// Order matters: the last-level flag must be set before SetExpToNextLevel reads it.
        /// </summary>
        public void Init()
        {
            _config = ConfigProviderProxy.ConfigProvider.LevelsConfig;
            SetIsLastLevel();
            GameStateProvider.Experience.IsLastLevel = _isLastLevel;
            SetExpToNextLevel();
            GameStateProvider.Experience.Subject.Subscribe(OnExpNext);
            _lvlVisuallyChangedSubject.Subscribe(GiveReward);
            // Each fade-out pays pending rewards unless a window blocks them, and registers
            // GiveRewardIfNeeded to run again when the count of blocking windows drops to zero.
            UiController.Fader.FadeOutComplete += () =>
            {
                if (!UiController.IsUiBlockingNewLevel)
                {
                    GiveRewardIfNeeded();
                }
                UiController.OnBlockLevelWindowsZero += GiveRewardIfNeeded;
            };
        }

        public void SetExpSlider(ExperienceSlider expSlider, Text text)
        {
            // Each new level reached on the slider shows and pays the oldest queued reward, then
            // removes it from the queue.
            expSlider.NewLevelSubject.Subscribe(
                unit =>
                {
                    text.text = Experience.CurrentReward().ToString();
                    _lvlVisuallyChangedSubject.OnNext(Experience.CurrentReward());
                    Experience.RemoveRewardAtPos(0);
                });
        }

        private void GiveRewardIfNeeded()
        {
            // Deferred to the end of the next frame before checking whether the UI blocks level
            // rewards.
            Observable.TimerFrame(1, FrameCountType.EndOfFrame).Subscribe(l =>
            {
                if (UiController.IsUiBlockingNewLevel)
                {
                    return;
                }

                // Pays only one queued reward per call; once the queue is empty, the handler
                // unsubscribes from the zero-blocking event.
                if (GameStateProvider.Experience.RewardCount != 0)
                {
                    GiveReward(GameStateProvider.Experience.CurrentReward());
                    GameStateProvider.Experience.RemoveRewardAtPos(0);
                }
                else
                {
                    UiController.OnBlockLevelWindowsZero -= GiveRewardIfNeeded;   
                }
            });
        }

        public Level LevelInfo
        {
            // Throws if the current level is missing from the table.
            get { return _config.Levels.First(x => x.LevelVal == GameStateProvider.Experience.Level); }
        }

        private void OnExpNext(float delta)
        {
            // Below the threshold the new value is just published; e.g. with a threshold of 25, a
            // value of 30 calls OnLevelInc. At the last level the threshold is 0, so every change
            // reaches OnLevelInc, which returns at once.
            if (GameStateProvider.Experience.Value < _toNextLevel)
            {
                Debug.LogFormat("Experience = {0}%", GameStateProvider.Experience.Value / _toNextLevel);
                _expChangedSubject.OnNext(GameStateProvider.Experience.Value);
            }
            else
            {
                OnLevelInc();
            }
        }

        private void OnLevelInc()
        {
            if (_isLastLevel)
            {
                return;
            } 
            GameStateProvider.Experience.Level++;
            StatSender.SendEvent(GameEvents.Level, new StatEvent(GameStateProvider.Experience.Level.ToString()));
            _lvlChangedSubject.OnNext(GameStateProvider.Experience.Level);
            // Queues the new level's reward; it is paid later by SetExpSlider or
            // GiveRewardIfNeeded.
            GameStateProvider.Experience.RewardAdd(GameStateProvider.Experience.Level);
            Extension.Extension.DebugLog(this, "Addd", GameStateProvider.Experience.Level);
            // Keeps the old threshold, since SetExpToNextLevel overwrites it below.
            var lastLevelExperience = _toNextLevel;
            SetIsLastLevel();
            SetExpToNextLevel();
            // The negative delta goes back through the experience subject, so OnExpNext runs
            // again: at the last level it cancels all experience, otherwise it removes the old
            // threshold, e.g. a value of 30 with threshold 25 emits -25.
            if (_isLastLevel)
            {
                GameStateProvider.Experience.Subject.OnNext(-GameStateProvider.Experience.Value);
            }
            else
            {
                GameStateProvider.Experience.Subject.OnNext(-lastLevelExperience);
            }
            GameStateProvider.Experience.IsLastLevel = _isLastLevel;
        }

        private bool _isLastLevel;

        private void SetIsLastLevel()
        {
            var levelValue = GameStateProvider.Experience.Level;
            // Level 1 is never treated as last, even if the table has only one level.
            if (GameStateProvider.Experience.Level == 1)
            {
                _isLastLevel = false;
                return;
            }

            // Single throws if the current level is missing or listed twice.
            var level = _config.Levels.Single(l => l.LevelVal == levelValue);
            // Last when the entry equals the configured MaxLevel or has the highest LevelVal in
            // the table.
            _isLastLevel = level == _config.MaxLevel || (_config.Levels.Max(l => l.LevelVal) == levelValue);
        }

        private void SetExpToNextLevel()
        {
            if (_isLastLevel)
            {
                _toNextLevel = 0;
            }
            else
            {
                // Searches downward from the next level to level 2 for the first positive
                // Experience; e.g. at level 3, if level 4 has 0 and level 3 has 40, the threshold
                // is 40. Falls back to 25 if none is positive; Single throws if a level in that
                // range is missing.
                for (int lvlVal = GameStateProvider.Experience.Level + 1; lvlVal > 1; lvlVal--)
                {
                    var experience = _config.Levels.Single(lvl => lvl.LevelVal == lvlVal).Experience;
                    if (experience > 0)
                    {
                        _toNextLevel = experience;
                        return;
                    }
                }
                _toNextLevel = 25;
            }
        }

        private void GiveReward(int lvl)
        {
            _lvlRewardSubject.OnNext(lvl);
            Extension.Extension.DebugLog(this, "GiveReward", lvl);
            // Reads the level from ConfigProviderProxy.LevelConfig, not the _config table loaded
            // in Init; First throws if lvl is absent.
            var level = ConfigProviderProxy.LevelConfig.Levels.First(l => l.LevelVal == lvl);
            GameStateProvider.Money.AddMoney(level.Currency, level.Money);
            StatSender.SendEvent(GameEvents.Soft_Plus, new StatEvent("Level"));

            // Only items whose unlock level equals lvl exactly are added, so each level's unlocks
            // are granted when that level's reward is paid.
            var clothes =
                ConfigProviderProxy.ConfigProvider.CustomizationItemsConfig.Items.Where(i => i.LevelUnblock == lvl)
                    .Select(i => i.Id);
            foreach (var item in clothes)
            {
                GameStateProvider.GameState.ItemsParams.ClothesParams.AddNewItem(item);
            }

            var upgradeItems =
                ConfigProviderProxy.ConfigProvider.UpgradableItemsConfig.UpgradableItems.Where(
                    ui => ui.Level == lvl).Select(ui => ui.Id);
            foreach (var upgradeItem in upgradeItems)
            {
                GameStateProvider.GameState.UpgradeParams.AddNewItem(upgradeItem);
            }

            var storeItems =
                ConfigProviderProxy.ConfigProvider.EatConfig.FoodStores.Where(
                    fs => fs.UnlockLevel == lvl).Select(fs => fs.Name);
            foreach (var storeItem in storeItems)
            {
                GameStateProvider.GameState.ItemsParams.FoodParams.AddNewStore(storeItem);
            }

            // Records this level's pack count, replacing any earlier value, then adds those packs.
            GameStateProvider.GameState.AlbumParams.PacksAddedWithLevelCount = level.StickersBoosters;
            GameStateProvider.GameState.AlbumParams.AddStickerPacks(level.StickersBoosters);
        }
    }
}
