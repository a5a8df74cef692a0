/*
 * Runs a repeating timed offer: it waits a delay, shows the matching offer view with a countdown,
 * hides the view when the countdown ends, then waits again. The offer record, with its times and
 * state, lives in GameState.CurrentOffer, so after a restart Init resumes the show or the wait.
 * When the last configured offer's show ends, the controller moves to an A/B state whose next
 * offer is random. A qualifying purchase then resets the cycle to the first offer. Init must run
 * once after injection.
 */
using System;
using Config;
using Config.MyBearConfig.DefferredOffer;
using MyBear.Game;
using MyBear.Extension;
using MyBear.Inap;
using MyBear.UI;
using MyBear.UI.View;
using MyBear.UI.View.DefferredOffers;
using UnityDI;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using MyBear.GameState;
using MyBear.Ui;
using UniRx;

namespace MyBear.DefferedOffer
{
    public class DefferredOfferController : DependencyObject
    {
        [Dependency]
        public InappController InappController { get; set; }
        [Dependency]
        public ConfigProviderProxy ConfigProvider { get; set; }
        [Dependency]
        public GameStateProvider GameStateProvider { get; set; }
        [Dependency]
        public UiController UiController { get; set; }
        [Dependency]
        public DRARITEC.TimeManagement.CurrentTimeProvider CurrentTimeProvider { get; set; }

        private MainInterfaceView _interfaceView;
        private IDisposable _timer;
        private DefferredOfferView _currenView;
        /// <summary>
        /// The first and last entries of the configured offer list, fixed in Init.
        /// </summary>
        private DefferredSettings _deff300;
        private DefferredSettings _def800;
        private State _currentState;

        /// <summary>
        /// Picked once per controller and kept only in this field, not in the game state.
        /// </summary>
        private DefferredSettings _randomOffer;

        private DefferredGameState CurrentOffer
        {
            get { return GameStateProvider.GameState.CurrentOffer; }
            set { GameStateProvider.GameState.CurrentOffer = value; }
        }

        /// <summary>
        /// A saved offer is resumed. Otherwise the cycle starts only if the first entry's InitAfter
        /// purchase is already bought; if not, it waits for a purchase event.
        /// </summary>
        public void Init()
        {
            _deff300 = Config.First();
            _def800 = Config.Last();
                
            _interfaceView = UiController.MainInterfaceGo.GetComponent<MainInterfaceView>();

            InappController.PurchaseProcessCompleted += InappControllerOnPurchaseProcessCompleted;

            if (CurrentOffer != null)
            {
                _currentState = CurrentOffer.State;
                TryShowOffer();
            }
            else
            {
                if (InappController.IsPurchased(Config.First().InitAfter.Id))
                {
                    InitFirst();
                }
            }
        }

        private void InitFirst()
        {
            InitOffer(_deff300);
        }

        /// <summary>
        /// A nonzero secondsShow means the saved show window is still open, so its times are kept.
        /// Zero means the wait has passed, so a fresh window is stamped.
        /// </summary>
        private void TryShowOffer()
        {
            int secondsShow;
            if (TimeToShowOffer(CurrentOffer, out secondsShow))
            {
                ShowOffer(secondsShow != 0);
            }
            else
            {
                DisposeTimer();
                _timer = Observable.Timer(TimeSpan.FromSeconds(secondsShow)).Subscribe(l =>
                {
                    ShowOffer();
                });
            }
        }

        private void DisposeTimer()
        {
            if (_timer != null)
            {
                _timer.Dispose();
            }
        }

        /// <summary>
        /// The A/B state is updated first so that InitOffer sees it. A purchase listed as some
        /// entry's InitAfter starts that entry's offer; any other purchase restarts the current
        /// offer's wait.
        /// </summary>
        private void InappControllerOnPurchaseProcessCompleted(PurchaseResult purchaseResult, string purchaseId)
        {
            if (purchaseResult == PurchaseResult.Succeeded)
            {
                UpdateStateFromPurchase(purchaseId);

                var offer = Config.FirstOrDefault(x => x.InitAfter.Id == purchaseId);
                if (offer != null)
                {
                    InitOffer(offer);
                }

                if (offer == null && CurrentOffer != null)
                {
                    InitOffer(CurrentOffer.Settings);
                }
            }
        }

        /// <summary>
        /// In the AfterAbTest state, the next offer is forced to the first entry, the state returns
        /// to Common and ABdelay replaces DelayTime. The old timer is disposed before the new one
        /// starts, so only one wait runs.
        /// </summary>
        private void InitOffer(DefferredSettings settings)
        {
            int timeDelay = settings.DelayTime;
            if (CurrentState == State.AfterAbTest)
            {
                settings = _deff300;
                CurrentState = State.Common;
                timeDelay = ConfigProvider.ConfigProvider.DefferredOfferConfig.ABdelay;
            }

            DisposeTimer();

            CurrentOffer = new DefferredGameState
            {
                Settings = settings,
                InitedTime = CurrentTimeProvider.CurrentTimeUtc,
                State = _currentState
            };

            _timer = Observable.Timer(TimeSpan.FromSeconds(timeDelay))
                .Subscribe(l =>
                {
                    ShowOffer(false);
                });
        }

        /// <summary>
        /// Read from the live config on each access. Enumerable.First and Last in Init throw on an
        /// empty list.
        /// </summary>
        private List<DefferredSettings> Config
        {
            get { return ConfigProvider.ConfigProvider.DefferredOfferConfig.DefferredSettings; }
        }

        /// <summary>
        /// First throws if no view has the offer's Purchase Id. A fresh show sets EndTime to now
        /// plus ShowTime, so a ShowTime of 3600 gives one hour. The countdown then calls HideOffer.
        /// </summary>
        private void ShowOffer(bool inited = false)
        {
            _currenView = _interfaceView.DefferredOfferViews.First(x => x.Purchase.Id == CurrentOffer.Settings.Purchase.Id);
            _currenView.gameObject.SetActive(true);
            if (!inited)
            {
                CurrentOffer.StartShowTime = CurrentTimeProvider.CurrentTimeUtc;
                CurrentOffer.EndTime = CurrentTimeProvider.CurrentTimeUtc.AddSeconds(CurrentOffer.Settings.ShowTime);
            }

            TimerView timer = _currenView.Timer;
            InitTimer(timer, HideOffer, CurrentOffer);
        }
        
        /// <summary>
        /// UpdateState runs before the next offer is picked, so ending the last entry's show
        /// switches to the random A/B offer. In any other case the same settings repeat.
        /// </summary>
        private void HideOffer()
        {
            DisposeTimer();
            UpdateState();
            _currenView.gameObject.SetActive(false);
            DisposeTimer();

            if (CurrentState == State.AbTest)
            {
                InitAbTest();
            }
            var offer = CurrentState == State.AbTest ? _randomOffer : CurrentOffer.Settings;

            _currenView.Timer.DisposeTimer();
            InitOffer(offer);
        }

        private void InitAbTest()
        {
            if (_randomOffer==null)
            {
                // Random.Range with int arguments returns 0 to 99, so values 50 to 99 pick the
                // first entry and 0 to 49 pick the last, half each.
                _randomOffer = UnityEngine.Random.Range(0, 100) > 49 ? _deff300 : _def800;    
            }            
        }

        private void UpdateState()
        {
            if (CurrentOffer.Settings.Purchase.Id == _def800.Purchase.Id)
            {
                CurrentState = State.AbTest;
                Debug.Log("[DefferredOfferController]:AB test");
            }
        }

        /// <summary>
        /// Buying any configured offer during AbTest, or the last entry's offer at any time, sets
        /// AfterAbTest. The setter writes into CurrentOffer, so a saved offer must exist.
        /// </summary>
        private void UpdateStateFromPurchase(string id)
        {
            if (Config.FirstOrDefault(x => x.Purchase.Id == id) != null)
            {
                if (CurrentState == State.AbTest)
                {
                    CurrentState = State.AfterAbTest;
                    this.DebugLog("AbTest",CurrentState);
                }
            }
            if (_def800.Purchase.Id == id)
            {
                CurrentState = State.AfterAbTest;
                this.DebugLog("AbTest", CurrentState);
            }
        }

        private State CurrentState
        {
            get { return _currentState; }
            set
            {
                CurrentOffer.State = value;
                _currentState = value;
            }
        }

        /// <summary>
        /// The view gets EndTime and the full show length, which is EndTime in UTC minus
        /// StartShowTime (for example 3600), not the time left.
        /// </summary>
        public static void InitTimer(TimerView timerView, Action action, DefferredGameState offer)
        {
            timerView.Init(
                offer.EndTime,
                (float)(offer.EndTime.ToUniversalTime() - offer.StartShowTime).TotalSeconds,
                action);
        }

        /// <summary>
        /// Open window case: a show that started 1000 s ago with a ShowTime of 3600 gives 2600 and
        /// true. Otherwise the wait since InitedTime is checked against the config entry's
        /// DelayTime. Past the delay gives 0 and true; 200 s into a 600 s delay gives 400 and
        /// false. The config lookup throws if no entry matches.
        /// </summary>
        private bool TimeToShowOffer(DefferredGameState offer, out int secondsShow)
        {
            secondsShow = (int)(CurrentTimeProvider.CurrentTimeUtc - offer.StartShowTime).TotalSeconds;

            this.DebugLog("SecondsShow", secondsShow);

            if (secondsShow < offer.Settings.ShowTime && secondsShow > 0)
            {
                secondsShow = offer.Settings.ShowTime - secondsShow;
                return true;
            }

            double seconds = (CurrentTimeProvider.CurrentTimeUtc - offer.InitedTime).TotalSeconds;

            this.DebugLog("Seconds", seconds);

            var delayTime = Config.First(x => x.Purchase.Id == offer.Settings.Purchase.Id).DelayTime;
            if (seconds >= delayTime)
            {
                secondsShow = 0;
                return true;
            }

            secondsShow = delayTime - (int) seconds;
            return false;
        }
    }
}
