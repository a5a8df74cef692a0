/*
 * Slider that fills by a given amount over a given time and tells when it has reached its maximum.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace MyBear.Ui.Common
{
    /// <summary>
    /// AddValue tweens the Slider's own value linearly toward its current value plus amount. Only a
    /// tween that runs to its end can raise MaxValueReached, so SetValue and StopAddition never do.
    /// </summary>
    [RequireComponent(typeof(Slider))]
    public class AnimatedSlider : MonoBehaviour
    {
        private Tweener _tweener;

        public event Action<AnimatedSlider> MaxValueReached = s => { };

        public Slider Slider
        {
            get { return GetComponent<Slider>(); }
        }

        public void SetValue(float value)
        {
            Slider.value = value;
        }

        public void AddValue(float amount, float duration)
        {
            StopAddition();
            // The end value is fixed at this call. Unity's Slider clamps to its range, so adding
            // 0.5 at 0.8 on a 0..1 slider stops at 1, and the completion check still finds the
            // maximum.
            _tweener = DOTween.To(() => Slider.value, SetValue, Slider.value + amount, duration)
                .SetEase(Ease.Linear)
                .OnComplete(OnAdditionComplete);
        }

        public void StopAddition()
        {
            _tweener.Kill();
            _tweener = null;
        }

        public void PauseAddition(bool isPaused)
        {
            // Once the tween has ended or been stopped, there is nothing to pause or resume,
            // because both of those paths null _tweener.
            if (_tweener == null)
            {
                return;
            }

            if (isPaused)
            {
                _tweener.Pause();
            }
            else
            {
                _tweener.Play();
            }
        }

        private void OnAdditionComplete()
        {
            _tweener = null;
            if (Slider.value >= Slider.maxValue)
            {
                MaxValueReached(this);
            }
        }
    }
}
