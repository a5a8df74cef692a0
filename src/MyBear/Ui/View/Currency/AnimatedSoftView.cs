/*
 * Shows a soft-currency counter that fades in when currency is added, animates each addition, and
 * fades out after additions stop. AddValue cancels any fade-out, starts a fade-in and counts
 * additions. SetTimer and CheckIfCompleted keep rescheduling a timer until a full wait passes with
 * no new additions.
 */
using System;
using DG.Tweening;
using MyBear.GameState;
using MyBear.Store;
using MyBear.Ui.Common;
using UniRx;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace MyBear.UI.View.Currency
{
    [RequireComponent(typeof(CanvasGroup))]
    public class AnimatedSoftView : SceneObject
    {
        private const float FadeDuration = 0.2f;
        private const float AddDuration = 1;
        private const float WaitingDuration = 0.2f;
        
        [SerializeField]
        private AnimatedNumberText _animatedText;

        private CanvasGroup _canvasGroup;

        private Tweener _tweenerFadeIn;
        private Tweener _tweenerFadeOut;
        private IDisposable _timer;
        
        /// <summary>
        /// Counts additions since the timer was last set; SetTimer resets it and CheckIfCompleted
        /// reads it.
        /// </summary>
        private int _addedNumber;
        
        [Dependency]
        public GameStateProvider GameStateProvider { get; set; }
        
        private void Start()
        {
            _canvasGroup = GetComponent<CanvasGroup>();
            _canvasGroup.alpha = 0;
            
            // The counter starts at the current soft balance and stays invisible until the first
            // addition.
            var curMoney = GameStateProvider.Money;
            _animatedText.SetValue(curMoney.GetMoneyVal(Currencies.Soft));
        }

        public void AddValue(int softAdded)
        {
            if (_tweenerFadeOut != null)
            {
                _tweenerFadeOut.Kill();
                _tweenerFadeOut = null;
            }
            
            if (_tweenerFadeIn == null)
            {
                FadeIn();
            }
            
            _animatedText.AddValue(softAdded, AddDuration);
            _addedNumber++;
            
            // Only one timer runs at a time, and additions made while it runs are picked up when
            // it ends.
            if (_timer == null) SetTimer();
        }

        private void SetTimer()
        {
            // The wait is one AddDuration per pending addition plus WaitingDuration, so one
            // addition gives 1.2 s and two give 2.2 s. AddTo ties the subscription to this
            // component's lifetime.
            _timer = Observable.Timer(TimeSpan.FromSeconds(_addedNumber * AddDuration + WaitingDuration))
                .DoOnCompleted(CheckIfCompleted)
                .Subscribe()
                .AddTo(this);

            _addedNumber = 0;
        }

        private void CheckIfCompleted()
        {
            // Additions that arrived while the timer ran extend the wait with a new timer, and
            // only a quiet interval leads to the fade-out.
            if (_addedNumber != 0)
            {
                SetTimer();
                return;
            }
            
            _timer = null;
            FadeOut();
        }
        
        private void FadeIn()
        {
            _tweenerFadeIn = GetTweener(1)
                .OnComplete(() =>
                {
                    _tweenerFadeIn = null;
            });
        }
        
        private void FadeOut()
        {
            _tweenerFadeOut = GetTweener(0)
                .OnComplete(() =>
                {
                    _tweenerFadeOut = null;
                });
        }

        private Tweener GetTweener(float alpha)
        {
            return DOTween.To(() => _canvasGroup.alpha, a =>
            {
                _canvasGroup.alpha = a;
            }, alpha, FadeDuration);
        }
    }
}
