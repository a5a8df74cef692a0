/*
 * Runs one hole's event loop. After each GameStep, LaunchTimer tweens _timer up to the config's
 * step time plus a random pause for this hole, and when it completes it calls GameStep again, so
 * the loop runs until the timers are killed. Each step picks a bird or balloon event, asks
 * EventController.CanEventGo whether there is room, and Tick raises the bird or asks for a
 * balloon. ResetTimer re-times a running cycle when the config's step time changes.
 */
using System;
using System.Collections.Generic;
using Config.Minigames.Birds;
using DG.Tweening;
using DRARITEC.Audio;
using DRARITEC.Generic.Extensions;
using UnityEngine;

namespace MyBear.Minigames
{
    public class Hole : MonoBehaviour, ISoundPlayer
    {
        [SerializeField]
        private Transform _holePlace;
        [SerializeField]
        private Bird      _bird;

        /// <summary>
        /// None is not in _eventList, so it is never picked. It only marks a hole that has been
        /// cleared.
        /// </summary>
        public enum Event
        {
            Bird    = 0,
            Balloon = 1,
            None
        }

        public enum Color
        {
            Blue   = 0,
            Green  = 1,
            Orange = 2,
            Pink   = 3,
            Red    = 4,
            Yellow = 5,
            Count  = 6
        }

        private readonly List<Event> _eventList = new List<Event>
        {
                Event.Bird, 
                Event.Balloon
        };
        
        private EventController _eventController;

        private BirdsConfig _config;

        private Tweener _delayedTimer;
        private Tweener _timeTweener;

        private Event _event;

        /// <summary>
        /// Holds the GameStepTime from the previous config, so ResetTimer can work out how far
        /// through the old cycle _timer was.
        /// </summary>
        private float _oldGameStepTime;
        private float _timer;

        private int _index;

        public Event EventType
        {
            get { return _event; }
        }

        public Bird Bird
        {
            get { return _bird; }
        }

        public Vector3 Place
        {
            get { return _holePlace.transform.position; }
        }

        public bool IsFree
        {
            get { return ! _bird.IsLocked; }
        }

        #region ISoundPlayer
        public void PlaySound(Sound sound)
        {
            sound.Play();
        }
        #endregion ISoundPlayer
        #region Timer
        
        public void Init(EventController eventController, int holeIndex)
        {
            _eventController = eventController;
            _index = holeIndex;
        }

        /// <summary>
        /// On the first call there is no previous config, so the old and new step times are the
        /// same.
        /// </summary>
        public void UpdateConfig(BirdsConfig config)
        {
            _oldGameStepTime = _config != null ? _config.GameStepTime : config.GameStepTime;
            _config = config;
        }

        public void PauseTimers(bool isPaused)
        {
            PauseTimer(isPaused, _timeTweener);
            PauseTimer(isPaused, _delayedTimer);
        }

        public void KillTimer()
        {
            if (_timeTweener != null)
            {
                _timeTweener.Kill();
                _timeTweener = null;
                _timer = 0f;
            }
        }

        public void KillDelayedStepTimer()
        {
            if (_delayedTimer != null)
            {
                _delayedTimer.Kill();
                _delayedTimer = null;
            }
        }

        /// <summary>
        /// The fraction of the old cycle left is applied to the new step time. For example, with an
        /// old step time of 4, _timer at 1 and a new step time of 2, the delay is (1 − 0.25) × 2 =
        /// 1.5. Because the old tween reached step time plus a random pause, _timer can be larger
        /// than the old step time.
        /// </summary>
        public void ResetTimer()
        {
            var delay = (1f - _timer / _oldGameStepTime) * _config.GameStepTime;
            
            KillTimer();
            KillDelayedStepTimer();
            
            LaunchDelayedStepTimer(delay);
        }

        #endregion Timer
        
        #region Step
        
        /// <summary>
        /// The timer restarts whether or not the event was allowed. Later steps started by the
        /// timers pass false, so they pick events by weight, but CanEventGo still applies the
        /// tutorial limits through the controller.
        /// </summary>
        public void GameStep(bool isTutorial)
        {
            _event = GetEvent(isTutorial);
            var canEventGo = CanEventGo(_event);
            if (canEventGo)
            {
                Tick();
            }
            KillTimer();
            LaunchTimer();
        }
        
        public void Clear()
        {
            _event = Event.None;
        }
        #endregion Step

        private void LaunchTimer()
        {
            var minPause = _config.HolePauses[_index].Min;
            var maxPause = _config.HolePauses[_index].Max;

            var rand = UnityEngine.Random.Range(minPause, maxPause);
            var endValue = _config.GameStepTime + rand;

            // The tween's duration equals its end value, so _timer counts seconds from 0.
            _timeTweener = DOTween
                    .To(() => _timer, t => _timer = t, endValue, endValue)
                    .SetEase(Ease.Linear)
                    .OnComplete(() => {GameStep(false);});
        }

        private void LaunchDelayedStepTimer(float delay)
        {
            float time = 0f;
            _delayedTimer = DOTween
                .To(() => time, t => time = t, delay, delay)
                .SetEase(Ease.Linear)
                .OnComplete(() => {GameStep(false);});
        }

        private void PauseTimer(bool isPaused, Tweener timer)
        {
            if (timer == null)
            {
                return;
            }

            if (isPaused)
            {
                timer.Pause();
            }
            else
            {
                timer.Play();
            }
        }

        private bool CanEventGo(Event eventType)
        {
            return _eventController.CanEventGo(eventType);
        }

        /// <summary>
        /// A hole whose bird is locked starts nothing, neither a bird nor a balloon.
        /// </summary>
        private void Tick()
        {
            if ( ! _eventController.CanTick)
            {
                return;
            }

            if (_bird.IsLocked)
            {
                return;
            }

            switch (_event)
            {
                case Event.Bird:
                {
                    var color = GetColor();

                    _bird.SendUp();
                    _bird.ChangeColor(color);
                    break;
                }
                case Event.Balloon:
                {
                    _eventController.SpawnBalloon(this);
                    break;
                }
            }
        }

        /// <summary>
        /// Random.Range with int arguments leaves out the maximum, so this gives a color from 0 to
        /// 5.
        /// </summary>
        private int GetColor()
        {
            return UnityEngine.Random.Range(0, (int) Color.Count);
        }

        private Event GetEvent(bool isTutorial)
        {
            return isTutorial ? Event.Bird : _eventList.RandomElement(SetEventWeight);
        }

        /// <summary>
        /// Gives each event's weight for the random pick from the current level's config. Any other
        /// event gets weight 1.
        /// </summary>
        private int SetEventWeight(Event eventType)
        {
            var levelIndex = _eventController.LevelIndex;
            switch (eventType)
            {
                case (Event.Bird):
                {
                    return _config.Levels[levelIndex].BirdWeight;
                }
                case (Event.Balloon):
                {
                    return _config.Levels[levelIndex].BalloonWeight;
                }
                default:
                {
                    return 1;
                }
            }
        }
    }
}
