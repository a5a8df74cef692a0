/*
 * Drives the character's mood and need animations. The mood flags Tired, Sad and Idle are
 * recomputed, with exactly one left set, whenever happiness or fatigue changes, on every non-Empty
 * environment change, and once at start. Separately, while the object is enabled, a ten-second
 * timer takes the next need animation from a queue, lets it play or skip, and puts it back, so
 * hunger and purity take turns. The controller also carries the body-part click event that
 * BodyPartAnimation raises.
 */
using System;
using System.Collections.Generic;
using DRARITEC.Animation;
using MyBear;
using MyBear.Extension;
using MyBear.UI;
using UniRx;
using UnityEngine;
using MyBear.GameState;
using UnityDI;

namespace Animation.Character
{
    public class CharacterAnimationController : BaseAnimationController
    {
        private IDisposable _animUpdater;
        
        [Dependency]
        public GameStateProvider GameStateProvider { get; set; }

        private readonly Queue<ParametrAnimation> _parametrAnimations = new Queue<ParametrAnimation>();

        /// <summary>
        /// Starts as an empty delegate, so the event can be raised without any subscriber.
        /// </summary>
        private Action _bodyPartClick = () => { };

        public Action BodyPartClick
        {
            get { return _bodyPartClick; }
            set { _bodyPartClick = value; }
        }

        public void RaiseBodyPartClick()
        {
            _bodyPartClick.Invoke();
        }
        

        [Dependency]
        public ConfigProviderProxy ConfigProviderProxy { get; set; }
        private void Start()
        {
            GameStateProvider.Happiness.Subject.Subscribe(f => CheckBaseParametrs()).AddTo(this);
            GameStateProvider.Fatigue.Subject.Subscribe(f => CheckBaseParametrs()).AddTo(this);
            int purityCritValue = ConfigProviderProxy.ConfigProvider.ParametrHintConfig.PurityHint.CritValue;
            int hungerCritValue = ConfigProviderProxy.ConfigProvider.ParametrHintConfig.HungerHint.CritValue;
            // The enqueue order sets the rotation, hunger first and then purity; the timer started
            // in OnEnable first fires ten seconds later, after Start has filled the queue.
            _parametrAnimations.Enqueue(new ParametrAnimation(GameStateProvider.Hunger, "Hungry", hungerCritValue, this));
            _parametrAnimations.Enqueue(new ParametrAnimation(GameStateProvider.Purity, "Dirty", purityCritValue, this));
            EnvironmentStateController.ChangeEnviroment += EnvironmentStateControllerOnChangeEnviroment;
            CheckBaseParametrs();
            
        }

        private void EnvironmentStateControllerOnChangeEnviroment(MyBear.Enums.EnviromentEnum state)
        {
            if (state != MyBear.Enums.EnviromentEnum.Empty)
            {
                CheckBaseParametrs();
            }
        }
        [Dependency]
        public EnvironmentStateController EnvironmentStateController { get; set; }

        private const string Tired = "Tired";
        private const string Idle = "Idle";
        private const string Sad = "Sad";
        private const string AfterLanding = "AfterLanding";

        public void CheckBaseParametrs()
        {
            ResetFlags();
            // Fatigue is checked before happiness, so a character that is both tired and sad shows
            // Tired.
            if (GameStateProvider.Fatigue.Value <= ParamConfig.FatigueHint.CritValue)
            {
                Handler[Tired] = true;
                return;
            }
            if (GameStateProvider.Happiness.Value <= ParamConfig.HappinessHint.CritValue)
            {
                Handler[Sad] = true;
                return;
            }
            Handler[Idle] = true;
        }
        
        private Config.MyBearConfig.Hints.ParametrHintConfig ParamConfig
        {
            get { return ConfigProviderProxy.ConfigProvider.ParametrHintConfig; }
        }
        
        private void StartParametrTimer()
        {
            StopParametrTimer();
            // Fires once; the next tick is scheduled only when the ParametrAnimation calls back,
            // either at once when its need is not critical or when its body animation state is
            // left.
            _animUpdater = UniRx.Observable.ReturnUnit()
                .Delay(TimeSpan.FromSeconds(10))
                .Subscribe(unit =>
                {
                    var animation = _parametrAnimations.Dequeue();
                    animation.Update(StartParametrTimer);
                    // Enqueued again right away, so the rotation moves on even while the callback
                    // is still pending.
                    _parametrAnimations.Enqueue(animation);
                });

        }

        private void OnEnable()
        {
            StartParametrTimer();
        }

        private void OnDisable()
        {
            StopParametrTimer();   
        }

        private void StopParametrTimer()
        {
            if (_animUpdater != null)
            {
                _animUpdater.Dispose();
            }
        }

        /// <summary>
        /// Clears all three mood flags so that only the flag set afterwards is active.
        /// </summary>
        private void ResetFlags()
        {
            Handler[Tired] = false;
            Handler[Idle] = false;
            Handler[Sad] = false;    
        }
    }
}
