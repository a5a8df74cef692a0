/*
 * Drives the gift that hangs under a balloon. Init picks its skin, visible section and reward
 * score from the balloon parameters. FlyDown later moves it down with a linear tween, and when the
 * tween completes it reports the owning balloon through the OnGiftFlightCompleted callback. While
 * the gift is falling, UpdateFlyDownTweener can re-time the fall to a new config, and Pause
 * freezes or resumes the tween.
 */
using System;
using System.Collections.Generic;
using Config.Minigames.Birds;
using DG.Tweening;
using DRARITEC.Audio;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace MyBear.Minigames
{
    public class Gift : BalloonPart
    {
        [SerializeField]
        private List<GameObject>
            _giftSections = new List<GameObject>();

        [SerializeField]
        private Text _scoreText;

        /// <summary>
        /// These are the Spine skin names chosen by SetSkeletonSkin. The Red balloon type uses the
        /// "yellow" skin.
        /// </summary>
        private const string Bomb = "bomb";
        private const string Green = "green";
        private const string Red = "yellow";

        private Action<Balloon> _onGiftFlightCompleted;
        private Balloon _balloon;

        private BalloonType _balloonType;
        private SkeletonRenderer _skeleton;
        private Tweener _flightTweener;

        /// <summary>
        /// Holds the Y where the current fall began. UpdateFlyDownTweener uses it to work out how
        /// much of the fall is left.
        /// </summary>
        private float _startTearY;

        private int _score;

        public int Score
        {
            get { return _score; }
        }

        public BalloonType BalloonType
        {
            get { return _balloonType; }
        }

        public Vector3 Position
        {
            get { return transform.position; }
        }

        private float CurrentY
        {
            get { return transform.position.y; }
        }

        /// <summary>
        /// The gift's sorting order starts at its bird's order. The gift-torn callback is
        /// registered on the handler for FullFinalState.
        /// </summary>
        public void Init(BalloonParams parameters, Balloon balloon, Action onGiftTeared)
        {
            _balloon = balloon;
            _balloonType = parameters.BalloonType;
            _onGiftFlightCompleted = parameters.OnGiftFlightCompleted;
            base.Init(parameters.Config, parameters.Hole.Bird.Order);

            Handler.AddHandler(FullFinalState, onGiftTeared, 1f);

            _skeleton = GetComponent<SkeletonRenderer>();
            SetSkeletonSkin(_skeleton, parameters.BalloonType);

            UpdateGift(parameters);
        }

        public void KillFlightTweener()
        {
            if (_flightTweener != null)
            {
                _flightTweener.Kill();
                _flightTweener = null;
            }
        }

        /// <summary>
        /// Scales the config's tear time by the share of the distance still to fall. For example,
        /// with a tear time of 2, a fall from Y 10 to Y 0 and the gift now at Y 5, the new time is
        /// 2 × 5 / 10 = 1. The fall is only re-timed if a tween is running.
        /// </summary>
        public void UpdateFlyDownTweener(BirdsConfig config, float to)
        {
            if (_flightTweener != null)
            {
                float newTime = config.BalloonTearTime * (CurrentY - to) / (_startTearY - to);
                KillFlightTweener();
                CreateFlightTweener(to, newTime);
            }
        }

        /// <summary>
        /// Raising the order to the sweets canvas order draws the falling gift above the birds.
        /// Bomb gifts fall without the gift sound.
        /// </summary>
        public void FlyDown(float to, float flightTime)
        {
            SetOrder(SweetsController.Order);
            CreateFlightTweener(to, flightTime);

            if (_balloonType != BalloonType.Bomb)
            {
                PlaySound(Sound.SFX0105_Gift);
            }
        }

        public void Destroy()
        {
            Destroy(gameObject);
        }

        public override void Pause(bool isPaused)
        {
            base.Pause(isPaused);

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

        private void UpdateGift(BalloonParams parameters)
        {
            var config = parameters.Config;
            var balloonType = parameters.BalloonType;
            var levelIndex = parameters.LevelIndex;

            // The enum's integer value picks the section, so the order of _giftSections must match
            // the values of Red and Green.
            if (balloonType == BalloonType.Red || balloonType == BalloonType.Green)
            {
                var index = (int) balloonType;
                _giftSections[index].SetActive(true);
            }

            // Only red gifts carry a reward. For any other type _score stays 0 and the score text
            // is hidden.
            if (balloonType == BalloonType.Red)
            {
                _score = config.Levels[levelIndex].BalloonSoftReward;
            }

            var isScoreTextActive = _score != 0;
            _scoreText.gameObject.SetActive(isScoreTextActive);

            if (isScoreTextActive)
            {
                _scoreText.text = _score.ToString();
            }
        }

        private void SetSkeletonSkin(SkeletonRenderer skeleton, BalloonType balloonType)
        {
            var skin = string.Empty;
            switch (balloonType)
            {
                case BalloonType.Bomb:
                {
                    skin = Bomb;
                    break;
                }
                case BalloonType.Green:
                {
                    skin = Green;
                    break;
                }
                case BalloonType.Red:
                {
                    skin = Red;
                    break;
                }
            }

            skeleton.Skeleton.SetSkin(skin);
        }

        /// <summary>
        /// Does nothing while a tween exists, so callers kill the old tween first. A new tween also
        /// resets _startTearY to the current position.
        /// </summary>
        private void CreateFlightTweener(float to, float flightTime)
        {
            if (_flightTweener == null)
            {
                _startTearY = CurrentY;
                _flightTweener = transform.DOMoveY(to, flightTime)
                    .SetEase(Ease.Linear)
                    .OnComplete(() => {_onGiftFlightCompleted.Invoke(_balloon);});
            }
        }
    }
}
