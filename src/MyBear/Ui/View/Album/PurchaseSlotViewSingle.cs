/*
 * Purchase slot view for the single-sticker offer, which switches between two layouts: left and
 * right groups with the left timer, or a center group with the center timer. ChangeLeftCenter
 * switches layout either instantly when the duration is 0 or by tweening canvas-group alpha.
 * TimerView returns the timer of the layout picked last.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace MyBear.UI.View.Album
{
    public class PurchaseSlotViewSingle : BasePurchaseSlotView
    {
        [SerializeField]
        private TimerView _leftTimer;
        [SerializeField]
        private TimerView _centerTimer;

        [Space]
        [SerializeField]
        private CanvasGroup _canvasGroupLeft;
        [SerializeField]
        private CanvasGroup _canvasGroupRight;
        [SerializeField]
        private CanvasGroup _canvasGroupCenter;

        public Text TextReward;

        /// <summary>
        /// Set at the start of ChangeLeftCenter, before any fade ends, so TimerView already returns
        /// the target layout's timer.
        /// </summary>
        private bool _left = true;

        public TimerView TimerView { get { return _left ? _leftTimer : _centerTimer; } }

        public void ChangeLeftCenter(bool toCenter, float duration = 0)
        {
            _left = !toCenter;
            FadeCanvas(_canvasGroupLeft, !toCenter, duration);
            FadeCanvas(_canvasGroupRight, !toCenter, duration);
            FadeCanvas(_canvasGroupCenter, toCenter, duration);
        }

        private void FadeCanvas(CanvasGroup canvasGroup, bool active, float duration = 0)
        {
            var alpha = active ? 1 : 0;
            // A zero duration sets alpha and active state at once; otherwise a group being shown
            // is enabled before it fades in, and a group being hidden is disabled only after it
            // fades out.
            if (duration == 0)
            {
                canvasGroup.alpha = alpha;
                canvasGroup.gameObject.SetActive(active);
            }
            else
            {
                var tweener = DOTween.To(() => canvasGroup.alpha, a => canvasGroup.alpha = a, alpha, duration);
                if (active)
                {
                    canvasGroup.gameObject.SetActive(true);
                }
                else
                {
                    tweener.OnComplete(() => canvasGroup.gameObject.SetActive(false));
                }
            }
        }
    }
}
