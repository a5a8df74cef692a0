/*
 * Coin that spins while it flies to the money counter and reports its arrival.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace MyBear.Ui.Common
{
    public class RotatingCoin : MonoBehaviour
    {
        [SerializeField]
        private Vector3 _spin = new Vector3(0, 360, 0);

        public void Move(Vector3 target, float duration, Action onArrived)
        {
            transform.DORotate(transform.eulerAngles + _spin, duration, RotateMode.FastBeyond360).SetEase(Ease.Linear);
            transform.DOMove(target, duration)
                .SetEase(Ease.InOutSine)
                .OnComplete(() => onArrived());
        }
    }
}
