/*
 * Starts a particle fade and calls back at the moment the particles first reach their highest
 * opacity, so a scene change can happen behind them.
 */
using System;
using System.Linq;
using UniRx;
using UnityEngine;

namespace DRARITEC.MyBear.Movie
{
    public class MovieFader : MonoBehaviour
    {
        [SerializeField]
        private ParticleSystem _particleSystem;

        public void Play(Action onFade)
        {
            _particleSystem.Play();

            // Only the constant start lifetime is read; for example, alpha keys at times 0, 0.4
            // and 1 with alphas 0, 1 and 0, and a lifetime of 2 s, give a callback after 0.4 × 2 =
            // 0.8 s.
            var alphaKeys = _particleSystem.colorOverLifetime.color.gradient.alphaKeys;
            var maxAlpha = alphaKeys.Max(ak => ak.alpha);
            var firstMax = alphaKeys.First(ak => ak.alpha == maxAlpha);
            var firstMaxTime = firstMax.time * _particleSystem.main.startLifetime.constant;

            if (onFade != null)
            {
                Observable
                    .Timer(TimeSpan.FromSeconds(firstMaxTime))
                    .DoOnCompleted(onFade)
                    .Subscribe();
            }
        }
    }
}
