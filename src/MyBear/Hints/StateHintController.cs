/*
 * Plays every interactive hint found in the scene one after another in an endless loop, restarting
 * the cycle whenever the environment changes. Init must be called to receive those changes, and
 * each restart first disposes the previous cycle and its pending timer.
 */
using System;
using System.Linq;
using Config.MyBearConfig.Hints;
using DRARITEC.Generic.Extensions;
using MyBear.Enums;
using MyBear.Game;
using MyBear.GameState;
using MyBear.UI;
using UniRx;
using UnityDI;
using UnityEngine;

namespace MyBear.Hints
{
    public class StateHintController : DependencyObject
    {
        private IDisposable _observerSub;
        private EnviromentEnum _environment;
        private IDisposable _timer;

        [Dependency]
        public EnvironmentStateController EnvironmentStateController { get; set; }

        [Dependency]
        public ConfigProviderProxy ConfigProviderProxy { get; set; }

        [Dependency]
        public GameStateProvider GameStateProvider { get; set; }

        private StateHintConfig _config;

        public void Init()
        {
            _config = ConfigProviderProxy.ConfigProvider.StateHintConfig;
            EnvironmentStateController.ChangeEnviroment += ChangeEnviroment;
        }

        private void ChangeEnviroment(EnviromentEnum enviroment)
        {
            _environment = enviroment;
            RestartHint();
        }

        public void RestartHint()
        {
            StopHint();
            StartHint();
        }

        public void StopHint()
        {
            if (_timer != null)
            {
                _timer.Dispose();
            }
            if (_observerSub != null)
            {
                _observerSub.Dispose();
            }
        }

        private void StartHint()
        {
            // No hints in the bathroom while the bear is in bed; the cycle stays stopped until the
            // next environment change.
            if (_environment == EnviromentEnum.Bathroom && GameStateProvider.InBed)
            {
                _observerSub = null;
                return;
            }

            // Hints are collected half a second after the change; objects appearing later are not
            // included until the next restart.
            _timer = Observable.Timer(TimeSpan.FromSeconds(0.5)).Subscribe(l =>
            {
                var hints = GameObject.FindObjectsOfType<InteractiveHint>();

                var observable = Observable.Empty<Unit>();

                foreach (var hint in hints)
                {
                    // Concat waits for each hint to complete, and Delay also delays the chain's
                    // completion, so DelayTime passes after every hint before the next one starts.
                    observable = observable.Concat(hint.ShowHint(_config.HintPlayTime)).Delay(TimeSpan.FromSeconds(_config.DelayTime));
                }
                // The first round waits StartTime, then Repeat plays the same sequence forever,
                // waiting StartTime before each round.
                _observerSub = observable.DelaySubscription(TimeSpan.FromSeconds(_config.StartTime))
                    .Concat(
                        Observable.Repeat(observable.DelaySubscription(TimeSpan.FromSeconds(_config.StartTime))))
                    .Subscribe();
            });
        }
    }
}
