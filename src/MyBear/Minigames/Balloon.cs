/*
 * A clickable balloon in the birds minigame that carries a gift. Init copies the spawn parameters
 * and works out the top and bottom world-Y borders from the canvas and screen heights. It then
 * initialises the Balloons and Gift parts and plays the balloon sound. Clicking tears the
 * balloons. OnFlightBegan starts a linear tween up to the top border; when the tween finishes, the
 * button is hidden and the flight-completed callback runs. OnLastHitStarted tears the gift. The
 * gift's torn callback stops the flight and drops the gift to the bottom border. UpdateTimes
 * rescales the running animations and tweens to a new config.
 */
using System;
using DG.Tweening;
using DRARITEC.Audio;
using MyBear.Extension;
using MyBear.Ui;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.EventSystems;
using Audio = DRARITEC.Audio;

namespace MyBear.Minigames
{
    public class Balloon : SceneObject, IPointerClickHandler, ISoundPlayer
    {
        [SerializeField]
        private Balloons _balloons;

        [SerializeField]
        private Gift _gift;

        [SerializeField]
        private GameObject _button;

        /// <summary>
        /// Extra distance below the lower border, in the same units as Screen.height, so falling
        /// gifts leave the view.
        /// </summary>
        private const float BottomShift = 150;
        private Action<Balloon> _onFlightCompleted;
        private global::Config.Minigames.Birds.BirdsConfig _config;
        private BalloonType _balloonType;
        
        private Tweener _flightTweener;
        private float _topBorder;
        private float _bottomBorder;
        private float _startFlightY;

        public int Score { get { return _gift.Score; } }
        public Gift Gift { get { return _gift; } }
        public BalloonType BalloonType { get { return _balloonType; } }
        public Vector3 Position { get { return transform.position; } }
        
        [Dependency]
        public UiController UiController { get; set; }
        
        private float CurrentY
        {
            get
            {
                return transform.position.y;
            }
        }

        private bool _isTutorial;

        public void Init(BalloonParams parameters)
        {
            _config = parameters.Config;
            _onFlightCompleted = parameters.OnFlightCompleted;
            _balloonType = parameters.BalloonType;
            _isTutorial = parameters.IsTutorial;

            // The borders extend the screen by half the gap between canvas and screen heights.
            // Example: canvas 1920 at scale 0.5 gives 960, and Screen.height 1080 gives a
            // difference of -60. That yields top 1080 - 60 = 1020 and bottom 60 - 150 = -90.
            var canvasSize = UiController.CanvasSize.y * UiController.CanvasScale;
            var difference = (canvasSize - Screen.height) / 2;
            _topBorder = Screen.height + difference;
            _bottomBorder = - difference - BottomShift;

            _balloons.Init(parameters, this);
            _gift.Init(parameters, this, OnGiftTeared);

            _button.SetActive(false);
            
            PlaySound(Sound.SFX0075_Balloon1);
        }

        /// <summary>
        /// Kills the gift's tween and the flight tween without completing them, so no completion
        /// callbacks fire.
        /// </summary>
        public void Clear()
        {
            if (_gift != null)
            {
                _gift.KillFlightTweener();
            }
            KillFlightTweener();
        }
        
        public void PlaySound(Sound sound)
        {
            sound.Play();
        }

        public void PlayBomb()
        {
            PlaySound(Sound.SFX0104_Bomb);
        }

        /// <summary>
        /// The parts are always paused, but the flight tween exists only between the start of the
        /// flight and the tear or completion.
        /// </summary>
        public void Pause(bool isPaused)
        {
            _balloons.Pause(isPaused);
            _gift.Pause(isPaused);

            if (_flightTweener == null)
            {
                return;
            }

            if (isPaused)
            {
                _flightTweener.Pause();
            }
            else
            {
                _flightTweener.Play();
            }
        }
        
        public void OnPointerClick(PointerEventData eventData)
        {
            // In the tutorial, the balloons' animator speed is set back to 1 before tearing so the
            // hit animation can play.
            if (_isTutorial)
            {
                _balloons.Pause(false);
            }
            
            _balloons.Tear();
        }

        /// <summary>
        /// Rebuilds the flight tween with the remaining time and passes the new timings to both
        /// parts and to the gift's fall.
        /// </summary>
        public void UpdateTimes(global::Config.Minigames.Birds.BirdsConfig config)
        {
            _config = config;
            _balloons.UpdateAnimations(config);
            _gift.UpdateAnimations(config);
            UpdateFlightTweener(config, _topBorder);
            _gift.UpdateFlyDownTweener(config, _bottomBorder);
        }

        public void OnFlightBegan(Balloon balloon)
        {
            _button.SetActive(true);
            // The start height is kept so UpdateFlightTweener can scale the remaining flight time.
            _startFlightY = CurrentY;
            CreateFlightTweener(_config.BalloonFlightTime);
        }

        public void OnLastHitStarted(Balloon balloon)
        {
            if (_gift != null)
            {
                _gift.Tear();
            }
        }

        /// <summary>
        /// The gift is moved to the balloon's parent, keeping its world position, so it no longer
        /// moves with the balloon while it falls.
        /// </summary>
        private void OnGiftTeared()
        {
            _button.SetActive(false);
            KillFlightTweener();

            if (_gift != null)
            {
                _gift.transform.SetParent(transform.parent, true);
                _gift.FlyDown(_bottomBorder, _config.BoxFallTime);
            }
        }

        private void UpdateFlightTweener(global::Config.Minigames.Birds.BirdsConfig config, float topBorder)
        {
            if (_flightTweener == null)
            {
                return;
            }

            // The remaining time is proportional to the remaining distance. Example:
            // BalloonFlightTime 4, start at y 0, top border 1000 and current y 250 give 4 * 750 /
            // 1000 = 3 seconds.
            var flightTime = config.BalloonFlightTime * (topBorder - CurrentY) / (topBorder - _startFlightY);
            // CreateFlightTweener does nothing while a tween exists, so the old one has to be
            // killed first.
            KillFlightTweener();
            CreateFlightTweener(flightTime);
        }

        private void CreateFlightTweener(float flightTime)
        {
            if (_flightTweener == null)
            {
                _flightTweener = transform.DOMoveY(_topBorder, flightTime).SetEase(Ease.Linear).OnComplete(() =>
                {
                    _button.SetActive(false);
                    _onFlightCompleted.SafeInvoke(this);
                });
            }
        }

        private void KillFlightTweener()
        {
            if (_flightTweener != null)
            {
                // Kill(false) stops the tween without completing it, so the OnComplete callback
                // that hides the button and reports completion does not run.
                _flightTweener.Kill(false);
                _flightTweener = null;
            }
        }
    }
}
