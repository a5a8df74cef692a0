/*
 * Drives time-based character parameters from config. Each TimeParametr names a registered
 * Parametr type and a period in seconds, and a repeating timer pushes Delta or DeltaSleeping into
 * that parameter's Subject each period. On pause and quit the current time is stored in
 * PlayerPrefs. On start and resume the elapsed seconds are split into a sleeping share, capped by
 * how long fatigue can recover, and an awake share, and each applies whole-period deltas.
 * Parameters must be registered before StartTimer. Time is stored only once the tutorial is
 * complete.
 */
using System.Collections.Generic;
using System.Linq;
using MyBear.Character;
using UnityEngine;
using UnityDI.SceneObjectBinding;
using UnityDI;
using System;
using System.Globalization;
using Config.MyBearConfig;
using DRARITEC.TimeManagement;
using MyBear.Config;
using MyBear.GameState;
using MyBear.UI;
using UniRx;

namespace MyBear.TimeUtils
{
    public class TimeParamsController : SceneObject
    {
        [Dependency]
        public ConfigProviderProxy ConfigProviderProxy { get; set; }
        [Dependency]
        public IBackgroundTimeProvider BackgroundTimeProvider { private get; set; }
        [Dependency]
        public GameStateProvider GameStateProvider { get; set; }
        [Dependency]
        public CurrentTimeProvider CurrentTimeProvider { get; set; }

        private readonly List<Parametr> _parametrs = new List<Parametr>(); 
        private List<TimeParametr> _timeParametrs = new List<TimeParametr>();
        /// <summary>
        /// Seconds away from the app, as measured by BackgroundTimeProvider; stays at its last
        /// value when no stored time exists.
        /// </summary>
        private long _missTimeInSec;
        private const string TimeKey = "TimeKey";

        public void RegisterParametr(Parametr parametr)
        {
            _parametrs.Add(parametr);
        }

        public void StartTimer()
        {
            _timeParametrs = ConfigProviderProxy.ConfigProvider.ParametrConfig.TimeParametrs;
            foreach (var timeParametr in _timeParametrs)
            {
                // The config type string is resolved with Type.GetType. Unmatched entries are
                // logged and skipped, so they get no running timer.
                Parametr parametr = _parametrs.FirstOrDefault(p => p.GetType() == Type.GetType(timeParametr.Type));
                if (parametr == null)
                {
                    Debug.LogError("Неправильно заполнен конфиг");
                    continue;
                }
                Init(parametr, timeParametr);
            }
            CalculateMissTime();
            UpdateBackgroundDepended();
        }

        public int GetSleepingBackgroundSeconds()
        {
            if (!GameStateProvider.Sleeping)
                return 0;

            // Throws only while sleeping, and only when no Fatigue entry exists or its
            // DeltaSleepingBackground is not positive.
            TimeParametr fatigueParam = _timeParametrs.FirstOrDefault(p => Type.GetType(p.Type) == typeof(Fatigue));
            if(fatigueParam == null || fatigueParam.DeltaSleepingBackground <= 0)
                throw new Exception("Неправильно заполнен конфиг");

            // Example: DeltaSleepingBackground 60 and Time 30 give a delta of 2. With Fatigue 40,
            // the 60 remaining percent lasts 30 seconds.
            float delta = fatigueParam.DeltaSleepingBackground / fatigueParam.Time;
            float notTiredPercent = 100 - GameStateProvider.Fatigue.Value;
            return (int) (notTiredPercent / delta);
        }
        
        private void UpdateDate()
            {
            DateTime timeNow = CurrentTimeProvider.CurrentTimeUtc;
            var timeString = timeNow.ToString(CultureInfo.InvariantCulture);
            PlayerPrefs.SetString(TimeKey, timeString);
            }

        private void UpdateBackgroundDepended()
        {
            int maxSleepingSeconds = GetSleepingBackgroundSeconds();
            // Caps the sleeping share at the recoverable time: 1000 missed seconds with a
            // 300-second cap apply 300 seconds of sleep.
            long missBackTime = _missTimeInSec > maxSleepingSeconds ? maxSleepingSeconds : _missTimeInSec;

            if (maxSleepingSeconds > 0)
            {
                foreach (var timeParametr in _timeParametrs)
                {
                    if(timeParametr.DeltaSleepingBackground == 0)
                        continue;

                    // First throws when no registered parameter matches, unlike the skip in
                    // StartTimer.
                    Parametr parametr = _parametrs.First(p => p.GetType() == Type.GetType(timeParametr.Type));
                    // Only whole periods count: 150 seconds with Time 60 apply 2 times
                    // DeltaSleepingBackground.
                    float deltaSleep = Mathf.Floor(missBackTime / timeParametr.Time) * timeParametr.DeltaSleepingBackground;
                    parametr.Subject.OnNext(deltaSleep);
                }
            }
            

            // The remaining awake time: 1000 missed seconds minus 300 leave 700. When not sleeping
            // the cap is 0, so all missed time counts as awake.
            long deltaSec = _missTimeInSec - maxSleepingSeconds;


            if (deltaSec <= 0)
                return;
            // Time away longer than the sleep cap ends sleep before the awake deltas apply.
            GameStateProvider.Fatigue.Sleeping = false;

            foreach (var timeParametr in _timeParametrs)
            {
                if (timeParametr.DeltaBackground == 0)
                    continue;

                Parametr parametr = _parametrs.First(p => p.GetType() == Type.GetType(timeParametr.Type));
                float delta = Mathf.Floor(deltaSec / timeParametr.Time) * timeParametr.DeltaBackground;
                parametr.Subject.OnNext(delta);
            }
        }

        private void CalculateMissTime()
        {
            if (PlayerPrefs.HasKey(TimeKey))
            {
                DateTime timeNow = CurrentTimeProvider.CurrentTimeUtc;
                DateTime timeWas = DateTime.Parse(PlayerPrefs.GetString(TimeKey), CultureInfo.InvariantCulture);
                // How the gap is measured is left to the injected provider; UniversalTImeProvider
                // returns whole seconds from a plain subtraction.
                _missTimeInSec = BackgroundTimeProvider.GetTime(timeNow, timeWas);
            }
        }

        private void Init(Parametr target, TimeParametr parametr)
        {
            // Timer fires once after Time seconds and completes. DoOnCompleted emits the delta and
            // Repeat resubscribes, so it ticks every period. The subscription is never disposed,
            // and Sleeping is read at each tick.
            Observable.Timer(TimeSpan.FromSeconds(parametr.Time))
                .DoOnCompleted(() =>
                {
                    target.Subject.OnNext(GameStateProvider.Sleeping ? parametr.DeltaSleeping : parametr.Delta);
                })
                .Repeat()
                .Subscribe();
        }

        /// <summary>
        /// Pausing stores the time. Resuming measures the gap, applies background effects, then
        /// stores the current time again so a later resume measures from now.
        /// </summary>
        void OnApplicationPause(bool pauseStatus)
        {
            if (!GameStateProvider.GameState.TuttorialComplete)
                return;

            if (pauseStatus)
                UpdateDate();
            else
            {
                CalculateMissTime();
                UpdateBackgroundDepended();
                UpdateDate();
            }
        }

        void OnApplicationQuit()
        {
            if (!GameStateProvider.GameState.TuttorialComplete)
                return;

            UpdateDate();
        }

    }
}
