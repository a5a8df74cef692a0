/*
 * Slides one of two promo panels, _market and _mult, into view along X, then every _changeTime
 * minutes slides it out and back in. Start fills _objects and calls StartChange once. StartChange
 * picks a panel with SelectByLanguage, animates it to _targetPosition and starts a repeating
 * timer. When the system language is Russian, each cycle swaps to the other panel; otherwise the
 * same panel leaves and returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using DRARITEC.Generic.Extensions;
using UniRx;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace Controllers
{
    public class MultOffersController : SceneObject
    {
        [SerializeField]
        private GameObject _mult;
        [SerializeField]
        private GameObject _market;
        [SerializeField]
        private float _startPosition;
        [SerializeField]
        private float _targetPosition;
        [SerializeField]
        private float _changeTime;
        [SerializeField]
        private float _showTime;
        
        private List<GameObject> _objects;
        private IDisposable _timer;

        private GameObject _current;
        private GameObject _prev;
        
        private void Start()
        {
            // Holds two entries, so First(x => x != _current) below yields the other panel.
            _objects = new List<GameObject>(){_market, _mult};
            StartChange();
        }

        private void StartChange()
        {
            if (_timer != null)
            {
                _timer.Dispose();
            }

            _prev = _current;
            _current = SelectByLanguage();
            if (_prev != null)
            {
                _prev.GetComponent<RectTransform>().DOAnchorPosX(_startPosition, _showTime);
            }

            _current.GetComponent<RectTransform>().DOAnchorPosX(_targetPosition, _showTime);
            // Timer fires once and completes, and Repeat resubscribes, so the out-and-in cycle
            // runs every _changeTime minutes; AddTo ends it with this GameObject.
            _timer = Observable.Timer(TimeSpan.FromMinutes(_changeTime))
                .Repeat()
                .Subscribe(l =>
                {
                    _current.GetComponent<RectTransform>().DOAnchorPosX(_startPosition, _showTime)
                        .OnComplete(() =>
                        {
                            _current = Application.systemLanguage == SystemLanguage.Russian
                                ? _objects.First(x => x != _current)
                                : _current;
                            _current.GetComponent<RectTransform>().DOAnchorPosX(_targetPosition, _showTime);
                        });
                }).AddTo(this);
        }

        private GameObject SelectByLanguage()
        {
            // On the first pick Russian gets RandomElement of the two panels, and any other
            // language starts with _market.
            if (_current == null)
            {
                return Application.systemLanguage == SystemLanguage.Russian
                    ? _objects.RandomElement()
                    : _market;
            }

            return Application.systemLanguage == SystemLanguage.Russian
                ? _objects.First(x => x != _current)
                : _current;
        }

        private void OnApplicationPause(bool pauseStatus)
        {
        }
    }
}
