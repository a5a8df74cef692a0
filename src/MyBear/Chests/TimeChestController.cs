/*
 * Grants time chests. On Init it adds one chest for each full interval of minutes since the last
 * recorded game end, and while the game runs a repeating UniRx timer adds one more each interval.
 * The timer starts in Init when the current level is above 1, and otherwise on the first level
 * change. Pausing or quitting records the current UTC time as the last game end, and resuming
 * credits chests for the time spent away. Chests are appended to the list in the game state's
 * chest params.
 */
using System;
using System.Collections.Generic;
using Config.MyBearConfig;
using Config.MyBearConfig.Chest;
using Config.MyBearConfig.TimeReward;
using DRARITEC.TimeManagement;
using MyBear.GameState;
using MyBear.LocalizationHelpers;
using MyBear.UI;
using UniRx;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityUi.Localization;
using Object = UnityEngine.Object;

namespace MyBear.Chests
{
    public class TimeChestController : SceneObject, ILocalized
    {
        private int _time;
        private IDisposable _chestTimer;

        [Dependency]
        public PrefabProviderProxy PrefabProviderProxy { get; set; }

        [Dependency]
        public Ui.UiController UiController { get; set; }

        [Dependency]
        public GameStateProvider GameStateProvider { get; set; }

        [Dependency]
        public CurrentTimeProvider CurrentTimeProvider { get; set; }

        [Dependency]
        public ChestController ChestController { get; set; }

        [Dependency]
        public ConfigProviderProxy ConfigProviderProxy { get; set; }

        [Dependency]
        public LevelController LevelController { get; set; }


        public void Init()
        {
            // _time is the interval in minutes, taken from the config's AndroidTime. A value of
            // zero turns off the offline credit in UpdateChests.
            _time = Config.AndroidTime;
            UpdateChests(_time);
            LevelController.LvlChangedSubject.Subscribe(i =>
            {
                // The null check stops later level changes from starting a second timer.
                if (_chestTimer == null)
                {
                    StartChestTimer();
                }
            });

            if (GameStateProvider.CurrentLevel > 1)
            {
                StartChestTimer();
            }
        }

        private void StartChestTimer()
        {
            // Observable.Repeat resubscribes to the one-shot timer after each firing, so one chest
            // is added every _time minutes. The subscription is kept in _chestTimer.
            _chestTimer = Observable.Repeat(Observable.Timer(TimeSpan.FromMinutes(_time)))
                .Subscribe(l => { TimeChest.Add(new TimeChest()); });
        }

        private void UpdateChests(int time)
        {
            if (time == 0)
            {
                return;
            }

            var lastGameEnd = GameStateProvider.GameState.LastGameEnd;
            
            // A default DateTime means no end time has been recorded yet, so nothing is credited.
            if (lastGameEnd == new DateTime())
            {
                return;
            }

            var currentTime = CurrentTimeProvider.CurrentTimeUtc;

            var timePassed = currentTime - lastGameEnd;

            // Whole minutes are divided by the interval with integer division. For example, 95
            // minutes away with a 30-minute interval gives 3 chests.
            var chestAvailableAmount = (int)timePassed.TotalMinutes / time;

            for (var i = 0; i < chestAvailableAmount; i++)
            {
                TimeChest.Add(new TimeChest());
            }
        }

        private List<TimeChest> TimeChest
        {
            get { return GameStateProvider.GameState.ItemsParams.ChestsParams.AvailableTimeChest; }
        }

        private TimeChestConfig Config
        {
            get { return ConfigProviderProxy.ConfigProvider.TimeChestConfig; }
        }

        private void OnApplicationQuit()
        {
            GameStateProvider.GameState.LastGameEnd = CurrentTimeProvider.CurrentTimeUtc;
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus)
            {
                GameStateProvider.GameState.LastGameEnd = CurrentTimeProvider.CurrentTimeUtc;
            }
            else
            {
                // Credits chests for the time since the pause began.
                UpdateChests(_time);
            }
        }


        #region Localization

        public string Localize(string key)
        {
            return Localization.Get(key);
        }

        #endregion
    }
}
