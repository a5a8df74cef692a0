/*
 * Moves one sweet from the sweets place to a bird's mouth as a DOTween sequence. The sequence
 * first moves the sweet to the mouth and then shrinks it to nothing, and when it finishes it calls
 * FlightCompleted with this sweet. UpdateSweet rebuilds the sequence for a new config, keeping
 * only the part of the flight that is left.
 */
using System;
using System.Collections.Generic;
using Config.Minigames.Birds;
using DG.Tweening;
using DRARITEC.Audio;
using UnityEngine;
using UnityEngine.UI;

namespace MyBear.Minigames
{
    public class Sweet : MonoBehaviour, ISoundPlayer
    {
        [SerializeField]
        private List<Sprite> _sweets = new List<Sprite>();

        private Image _image;
        private Bird  _bird;

        /// <summary>
        /// Starts as an empty delegate, so adding handlers and invoking it never meets null.
        /// </summary>
        private Action<Sweet> _flightCompleted = (Sweet a) => { };
        private Sequence seq;

        private bool _moveComplete;

        public Action<Sweet> FlightCompleted
        {
            get { return _flightCompleted; }
            set { _flightCompleted = value; }
        }

        public Bird Bird
        {
            get { return _bird; }
        }

        public void Init(Bird bird, BirdsConfig config)
        {
            _bird = bird;

            ChangeColor(bird.Color);

            seq = CreateSequence(config, bird, 1f, 1f);

            PlaySound(Sound.SFX0106_Sweet);
        }

        /// <summary>
        /// Splits SweetFlightTime by SweetFlightTimeParameter. For example, a time of 1 and a
        /// parameter of 0.6 give a 0.6 s move and a 0.4 s shrink. The coefficients shorten each
        /// stage when the sweet is already part of the way through.
        /// </summary>
        private Sequence CreateSequence(BirdsConfig config, Bird bird, float flightCoeff, float scaleCoeff)
        {
            var flightTime = config.SweetFlightTime;
            var flightParameter = config.SweetFlightTimeParameter;
            var firstStageFlightTime = flightTime * flightParameter;
            var secondStageFlightTime = flightTime * (1f - flightParameter);

            seq = DOTween.Sequence();

            seq.Append(transform.DOMove(bird.MouthPosition, firstStageFlightTime * flightCoeff).SetEase(Ease.Linear).OnComplete(
                    () =>	{	_moveComplete = true;	}
			));
            seq.Append(transform.DOScale(Vector3.zero, secondStageFlightTime * scaleCoeff).SetEase(Ease.Linear));
            seq.OnComplete(OnFlightCompleted);
            return seq;
        }

        /// <summary>
        /// If the move is done, the move stage is skipped and the shrink keeps its current scale as
        /// the share still to go, which assumes it started from a scale of 1. Otherwise the move
        /// stage is scaled by the remaining distance divided by the distance from the parent to the
        /// mouth. For example, 4 of 10 units left gives 0.4.
        /// </summary>
        public void UpdateSweet(BirdsConfig config)
        {
            var flightCoeff = 1f;
            var scaleCoeff = 1f;
            if (_moveComplete)
            {
                flightCoeff = 0f;
                scaleCoeff = transform.localScale.x;
            }
            else
            {
                var fullFlight = (transform.parent.position - _bird.MouthPosition).magnitude;
                var newFlight = (transform.position - _bird.MouthPosition).magnitude;
                flightCoeff = newFlight / fullFlight;
            }

            seq.Kill();
            seq = CreateSequence(config, _bird, flightCoeff, scaleCoeff);
        }

        public void ChangeColor(int color)
        {
            PlaySound(Sound.SFX0071_Slot);
            _image.sprite = _sweets[color];
        }

        public void PlaySound(Sound sound)
        {
            sound.Play();
        }

        public void Pause(bool isPaused)
        {
            if (seq == null)
            {
                return;
            }

            if (isPaused)
            {
                seq.Pause();
            }
            else
            {
                seq.Play();
            }
        }

        /// <summary>
        /// The Image is fetched here because ChangeColor, called from Init, needs it.
        /// </summary>
        private void Awake()
        {
            _image = GetComponent<Image>();
        }

        private void OnFlightCompleted()
        {
            _flightCompleted.Invoke(this);
        }
    }
}
