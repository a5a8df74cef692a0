/*
 * Full-screen image that fades in to cover a scene change and fades out to uncover it, raising
 * FadeInComplete or FadeOutComplete when done. It is switched off while clear.
 */
using System;
using DG.Tweening;
using MyBear.Ui.Interfaces;
using UnityEngine;
using UnityEngine.UI;

namespace MyBear.UI.Faders
{
    public class SceneFader : MonoBehaviour, IFader
    {
        [SerializeField] private Image _image;
        [SerializeField] private float _duration = 0.5f;

        private Tween _tween;

        public event Action FadeInComplete = () => { };
        public event Action FadeOutComplete = () => { };

        public void FadeIn()
        {
            Fade(1, () => FadeInComplete());
        }

        public void FadeOut()
        {
            Fade(0, () =>
            {
                gameObject.SetActive(false);
                FadeOutComplete();
            });
        }

        private void Fade(float alpha, TweenCallback onComplete)
        {
            gameObject.SetActive(true);
            _tween.Kill();
            _tween = _image.DOFade(alpha, _duration).OnComplete(onComplete);
        }
    }
}
