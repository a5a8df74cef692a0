/*
 * Fades the alpha of the sibling Image in FixedUpdate, keeping its starting RGB. The component
 * stays disabled until a Play or PlayReverse coroutine waits _tweenDelay and enables it. Play
 * fades from the starting alpha to _toAlpha. PlayReverse fades from the current alpha back to the
 * starting alpha. Each completed fade disables the component again and invokes the stored
 * callback.
 */
namespace DRARITEC.Crafties.Animation
{
    using System;
    using System.Collections;
    using UnityEngine;
    using UnityEngine.UI;

    public class TweenAlpha : MonoBehaviour
    {
        [SerializeField, Range(0, 1)]
        private float _toAlpha;
        private float _fromAlpha;
        private float _targetAlpha;

        [SerializeField, Range(0.3f, 2f)]
        private float _tweenTime;

        [SerializeField]
        private float _tweenDelay;

        private Image _image;
        private Color _initialColor;

        private Action _callback;

        private float _time;
        private float _deltaTime = 1f;

        private void Start()
        {
            this._image = GetComponent<Image>();
            // Keeps FixedUpdate from running until a tween is started.
            this.enabled = false;

            this._initialColor = this._image.color;
            this._fromAlpha = this._toAlpha;
            this._targetAlpha = this._toAlpha;
            // Fraction of the tween covered per fixed step. For example, fixedDeltaTime 0.02 and
            // _tweenTime 0.5 give 0.04, so 25 steps.
            this._deltaTime = Time.fixedDeltaTime / this._tweenTime;
        }

        public void Play()
        {
            StartCoroutine(PlayInvoke());
        }

        private IEnumerator PlayInvoke()
        {
            yield return new WaitForSeconds(this._tweenDelay);

            // Play always starts from the starting alpha, not from the current alpha.
            this._fromAlpha = this._initialColor.a;
            this._toAlpha = this._targetAlpha;
            this.enabled = true;
            this._time = 0f;
        }

        public void PlayReverse()
        {
            this.StartCoroutine(this.PlayReverseInvoke());
        }

        private IEnumerator PlayReverseInvoke()
        {
            yield return new WaitForSeconds(this._tweenDelay);

            this._fromAlpha = this._image.color.a;
            this._toAlpha = this._initialColor.a;
            this.enabled = true;
            this._time = 0f;
        }

        /// <summary>
        /// The callback is kept and called after every finished fade, not only the next one.
        /// </summary>
        public void OnComplete(Action callback)
        {
            this._callback = callback;
        }

        private void FixedUpdate()
        {
            this._time = Math.Min(this._time + this._deltaTime, 1f);
            // Lerps from the current value toward the target with a growing fraction. The alpha
            // reaches the target exactly when _time hits 1.
            this._fromAlpha = Mathf.Lerp(this._fromAlpha, this._toAlpha, this._time);

            this._image.color = new Color(this._initialColor.r, this._initialColor.g, this._initialColor.b, this._fromAlpha);

            if (this._time >= 1f)
            {
                this.enabled = false;
                this._fromAlpha = this._toAlpha;

                if (this._callback != null)
                {
                    this._callback();
                }
            }
        }
    }
}
