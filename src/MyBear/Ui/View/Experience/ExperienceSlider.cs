/*
 * Animates an experience slider through a queue of steps played one at a time: ExpChanged queues a
 * move to a new value, and LevelIncreased queues a fill to 100. Each step is a deferred tween
 * observable, and the head of the queue is the step in progress. When a step ends, ExpStapSubject
 * fires. An ordinary step then advances the queue, while a level-up step schedules a check that
 * raises NewLevelSubject once the UI and environment allow it. A level-up pauses the queue until
 * MapController raises OnLevelGetEnded, and a blocked level-up is retried on an environment change
 * or when the blocking windows drop to zero.
 */
namespace MyBear.UI.View.Experience {
    using System;
    using System.Collections.Generic;
    using DG.Tweening;
    using UniRx;
    using UnityDI;
    using UnityDI.SceneObjectBinding;
    using UnityEngine;
    using UnityEngine.UI;
    using MyBear.Map;
    using MyBear.Enums;
    using MyBear.Ui;
    using MyBear.GameState;

    public class ExperienceSlider : SceneObject {
        [SerializeField] private Slider _slider;

        /// <summary>
        /// None during ordinary steps, NewLevel while a level-up waits to be granted, and Received
        /// once NewLevelSubject has fired.
        /// </summary>
        private NewLevelState _newLevelState;
        private bool _byTime;
        /// <summary>
        /// The speed in value units per second for velocity mode; it is reset to _startVel whenever
        /// the queue starts fresh or empties.
        /// </summary>
        private float _velocity;
        private System.IDisposable _newLevelTimer;
        private readonly Queue<IObservable<Unit>> _increases = new Queue<IObservable<Unit>>();
        private float _duration = 1;
        private float _startVel = 1;
        private float _acceleration = 1;
        private readonly Subject<Unit> _newLevelSubject = new Subject<Unit>();
        private readonly Subject<Unit> _expStapSubject = new Subject<Unit>();

        public Subject<Unit> NewLevelSubject {
            get { 
                return _newLevelSubject;
            }
        }

        public Subject<Unit> ExpStapSubject {
            get { 
                return _expStapSubject;
            }
        }

        [Dependency]
        public ConfigProviderProxy ConfigProviderProxy { get; set; }

        [Dependency]
        public UiController UiController { get; set; }

        [Dependency]
        public EnvironmentStateController EnvironmentStateController { get; set; }

        [Dependency]
        public MapController MapController { get; set; }

        [Dependency]
        public GameStateProvider GameStateProvider { get; set; }

        /// <summary>
        /// A level can be granted only when no UI blocks it and the current environment is one of
        /// the four rooms listed.
        /// </summary>
        private bool CanGetNewLevel {
            get {
                return !UiController.IsUiBlockingNewLevel && (
                EnvironmentStateController.CurrentState == EnviromentEnum.Playroom ||
                EnvironmentStateController.CurrentState == EnviromentEnum.Bathroom ||
                EnvironmentStateController.CurrentState == EnviromentEnum.Kitchen ||
                EnvironmentStateController.CurrentState == EnviromentEnum.Bedroom);
            }
        }

        private void Start() {
            Config.LevelsConfig levelsConfig = ConfigProviderProxy.ConfigProvider.LevelsConfig;
            _byTime = levelsConfig.ExpSliderTime;
            // The config stores milliseconds, so 500 becomes a 0.5 second tween.
            _duration = levelsConfig.Miliseconds/1000f;
            _startVel = levelsConfig.Velocity;
            _acceleration = levelsConfig.Acceleration;

            EnvironmentStateController.ChangeEnviroment += env => {
                if (_newLevelState == NewLevelState.NewLevel)
                {
                    TryIncreaseLevel();
                }
            };

            UiController.OnBlockLevelWindowsZero += () => {
                if (_newLevelState == NewLevelState.NewLevel)
                {
                    TryIncreaseLevel();
                }
            };

            MapController.OnLevelGetEnded += ContinueIncreases;
        }

        public float Value { 
            get {
                return _slider.value;
            } 
            set {
                _slider.value = value;
            }
        }

        public void ExpChanged(float newValPersent) {
            IObservable<Unit> increase = GetSliderIncrease(newValPersent, NewLevelState.None);
            AddIncreaseToQueue(increase);
        }
        
        public void LevelIncreased() {
            IObservable<Unit> increase = GetSliderIncrease(100, NewLevelState.NewLevel);
            AddIncreaseToQueue(increase);
        }

        private void AddIncreaseToQueue(IObservable<Unit> increase)
        {
            _increases.Enqueue(increase);
            // A count of 1 means the queue was empty and nothing is playing, so this step starts
            // now; otherwise ContinueIncreases starts it when its turn comes.
            if (_increases.Count == 1)
            {
                _velocity = _startVel;
                increase.Subscribe().AddTo(this);
            }
        }

        private  IObservable<Unit> GetSliderIncrease(float newValPersent, NewLevelState newLevelState)
        {
            // Observable.Create defers the work, so the state and the tween's start value are read
            // when the step is subscribed, not when it is queued.
            return Observable.Create<Unit>(obs =>
                        {
                            _newLevelState = newLevelState;
                            Tweener tweener;
                            if (_byTime)
                            {
                                tweener = DOTween.To(f => Value = f, Value, newValPersent, _duration);
                                tweener.OnComplete(obs.OnCompleted);
                            }
                            else
                            {
                                // The duration is distance over speed, so the tween ends exactly
                                // at the target: going from 20 to 80 at velocity 30 takes 2
                                // seconds, and with acceleration 5 the next step runs at 40.
                                float time = (newValPersent - Value) / _velocity;
                                tweener = DOTween.To(f => Value = f, Value, Value + _velocity * time, time)
                                    .OnComplete(() => {
                                        _velocity += _acceleration * time;
                                        obs.OnCompleted();
                                    });
                            }
                            // Disposing the subscription kills the tween; AddTo ties that
                            // subscription to this component's lifetime.
                            return Disposable.Create(() => {
                                tweener.Kill();
                            } );
                        })
                        .DoOnSubscribe(() => {
                            Debug.Log("NewVal = " + newValPersent);
                        })
                        .DoOnCompleted(OnCompletedIncrease);
        }

        private void OnCompletedIncrease()
        { 
            _expStapSubject.OnNext(Unit.Default);
            // A level-up step leaves the queue head in place, and the queue resumes only through
            // OnLevelGetEnded.
            if (_newLevelState == NewLevelState.NewLevel)
            {
                TryIncreaseLevel();
            }
            else
            {
                ContinueIncreases();
            }
        }

        private void ContinueIncreases()
        {
            if (_increases.Count == 0)
            {
                return;
            }
            // Removes the finished head; the next step stays queued as the head while it plays.
            _increases.Dequeue();
            if (_increases.Count == 0)
            {
                _velocity = _startVel;
            }
            else
            {
                _increases.Peek().Subscribe().AddTo(this);
            }
        }

        private void TryIncreaseLevel()
        {
            // Only one check may be pending, so a newer request cancels the older timer.
            if (_newLevelTimer != null) { _newLevelTimer.Dispose(); }
            _newLevelTimer = Observable.TimerFrame(2, FrameCountType.EndOfFrame).DoOnCompleted(() => {
                if (!CanGetNewLevel)
                {
                    // The state stays NewLevel so the environment-change and windows-zero handlers
                    // retry.
                    _newLevelState = NewLevelState.NewLevel;
                    return;
                }
                _newLevelState = NewLevelState.Received;
                _newLevelSubject.OnNext(Unit.Default);
            }).Subscribe();
        }
    }
}
