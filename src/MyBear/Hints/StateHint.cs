/*
 * Makes a scene object glow by animating its material's rim factor up to 5 and back to 0 over the
 * given duration, then emits one value and completes so a controller can play hints in sequence.
 */
using System;
using DG.Tweening;
using MyBear.UI;
using UniRx;
using UnityDI;
using UnityEngine;

namespace MyBear.Hints
{
	public class StateHint : InteractiveHint
	{
	    [SerializeField]
	    private Renderer _renderer;
	    private readonly float _maxValue = 5f;
	    /// <summary>
	    /// Never assigned, so it stays 0 and the glow fades back to no rim.
	    /// </summary>
	    private readonly float _minValue;
        private Tween _tween;

	    [Dependency]
	    public ConfigProviderProxy ConfigProvider { get; set; }

	    public override IObservable<Unit> ShowHint(float duration)
        {
            // Nothing runs until subscribed; each subscription starts a fresh up-then-down
            // animation, each half taking duration / 2.
            return Observable.Create<Unit>(observer =>
            {
                AudioProvider.ActiveHintWithVoice = true;

                _tween = StartTween(_maxValue, duration / 2);
                _tween.OnComplete(
                    () =>
                    {
                        _tween.Kill();
                        _tween = StartTween(_minValue, duration / 2);
                        _tween.OnComplete(
                            () =>
                            {
                                _tween.Kill();
                                observer.OnNext(Unit.Default);
                                observer.OnCompleted();
                            });
                    });

                // Disposing mid-animation kills whichever tween is running, leaving the rim at its
                // current value.
                return Disposable.Create(() =>
                {
                    _tween.Kill();
                });
            });
	    }

        private Tween StartTween(float rim, float time)
        {
            return _renderer.material.DOFloat(rim, "_RimFactor", time);
        }
	}
}
