/*
 * Counts down to an end time. Init sets the slider range, draws the remaining time at once, then
 * uses UniRx to poll every second, updating the slider and an hours:minutes:seconds label. When
 * the remaining time reaches zero, the subscription is disposed and the end action is invoked.
 * Init and DisposeTimer stop any running countdown, and OnDisable does too unless _workOnDisable
 * is set.
 */
using System;
using DRARITEC.TimeManagement;
using UniRx;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.UI;

namespace MyBear.UI.View
{
    public class TimerView : SceneObject
    {
        [SerializeField] private Text _timeText;
        [SerializeField] private Slider _slider;
        [SerializeField] private bool _isDecreasingSlider;
        [SerializeField] private bool _workOnDisable;

        private IDisposable _timer;

        [Dependency]
        public CurrentTimeProvider CurrentTimeProvider { get; set; }

        public void Init(DateTime endTime, float totalSeconds, Action endAction)
        {
            // A new Init cancels any running countdown, so two subscriptions never drive the same
            // slider.
            if (_timer != null)
            {
                _timer.Dispose();
            }

            _slider.maxValue = totalSeconds;
            // Drawn immediately so the view is right before the first one-second tick.
            UpdateValues((endTime - CurrentTimeProvider.CurrentTimeUtc), totalSeconds);

            // AddTo also disposes the subscription when this component is destroyed.
            _timer = StatrTimer()
                .Subscribe(unit =>
                {
                    var delta = endTime - CurrentTimeProvider.CurrentTimeUtc;
                    UpdateValues(delta, totalSeconds);

                    // At or past zero, the subscription disposes itself before calling endAction,
                    // so the action runs once per Init.
                    if (delta.TotalSeconds <= 0)
                    {
                        _timer.Dispose();
                        endAction.Invoke();
                    }
                })
                .AddTo(this);
        }

        private void UpdateValues(TimeSpan deltaTime, float totalSeconds)
        {
            // For example, with totalSeconds 60 and 45 seconds left, a decreasing slider shows 45,
            // while an increasing one shows |45 - 60| = 15, the elapsed time.
            _slider.value = _isDecreasingSlider
                                ? (float)deltaTime.TotalSeconds
                                : Mathf.Abs((float)deltaTime.TotalSeconds - totalSeconds);

            UpdateLabel(deltaTime);
        }

        protected virtual void UpdateLabel(TimeSpan delta)
        {
            // Fields are not zero-padded, so 1h 5m 3s shows as 1:5:3, and whole days are not
            // shown.
            _timeText.text = $"{delta.Hours}:{delta.Minutes}:{delta.Seconds}";
        }

        private IObservable<long> StatrTimer()
        {
            // Timer fires once after one second, and Repeat resubscribes each time, which gives a
            // tick every second.
            return Observable.Timer(TimeSpan.FromSeconds(1)).Repeat();
        }

        public void DisposeTimer()
        {
            if (_timer != null)
            {
                _timer.Dispose();
            }
        }

        /// <summary>
        /// With _workOnDisable set, the countdown keeps running while the object is disabled.
        /// </summary>
        private void OnDisable()
        {
            if (!_workOnDisable && _timer != null)
            {
                _timer.Dispose();
            }
        }
    }
}
