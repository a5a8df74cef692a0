/*
 * Window whose Show uses DOTween to fade its CanvasGroup alpha from 0 to 1 over _fadeInDuration
 * seconds, and calls OnShowedInvoke only when the fade completes.
 */
using DG.Tweening;
using UnityEngine;

namespace MyBear.UI.View
{
    [RequireComponent(typeof(CanvasGroup))]
    public class StandardFadeInWindow : StandartWindow
    {
        [SerializeField] private float _fadeInDuration = 0.5f;

        public override void Show()
        {
            CanvasGroup canvasGroup = GetComponent<CanvasGroup>();

            canvasGroup.alpha = 0;
            DOTween.To(() => canvasGroup.alpha, a => canvasGroup.alpha = a, 1, _fadeInDuration)
                   .OnComplete(OnShowedInvoke);
        }
    }
}
