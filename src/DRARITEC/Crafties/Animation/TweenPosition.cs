/*
 * Moves the object with DOTween to _toPosition, after _tweenDelay and over _tweenTime. It tweens
 * the anchored position when there is a RectTransform and the local position otherwise. Tween
 * records the starting position. TweenBack animates back to it, and disabling snaps back to it
 * when _resetOnDisable is set.
 */
namespace DRARITEC.Crafties.Animation
{
    using DG.Tweening;
    using UnityEngine;

    public class TweenPosition : MonoBehaviour
    {
        [SerializeField]
        private Vector3 _toPosition;

        [SerializeField]
        private float _tweenTime;

        [SerializeField]
        private float _tweenDelay;

        [SerializeField]
        private bool _tweenOnEnable;

        [SerializeField]
        private bool _resetOnDisable;

        private Vector3 _initialPosition;

        public void OnEnable()
        {
            if (this._tweenOnEnable)
            {
                this.Tween();
            }
        }

        public void Tween()
        {
            var rt = GetComponent<RectTransform>();

            if (rt != null)
            {
                rt.DOAnchorPos(_toPosition, this._tweenTime).SetDelay(this._tweenDelay);
                // Only Tween sets _initialPosition. Before the first Tween it is the zero vector,
                // which is where TweenBack and OnDisable would then send the object.
                this._initialPosition = rt.anchoredPosition;
            }
            else
            {
                transform.DOLocalMove(this._toPosition, this._tweenTime).SetDelay(this._tweenDelay);
                this._initialPosition = transform.localPosition;
            }
        }

        public void TweenBack()
        {
            var rt = GetComponent<RectTransform>();

            if (rt != null)
            {
                rt.DOAnchorPos(_initialPosition, this._tweenTime).SetDelay(this._tweenDelay);
            }
            else
            {
                transform.DOLocalMove(this._initialPosition, this._tweenTime).SetDelay(this._tweenDelay);
            }
        }

        public void OnDisable()
        {
            // Sets the position directly, with no tween.
            if (this._resetOnDisable)
            {
                var rt = GetComponent<RectTransform>();

                if (rt != null)
                {
                    rt.anchoredPosition = _initialPosition;
                }
                else
                {
                    transform.localPosition = _initialPosition;
                }
            }
        }
    }
}
