/*
 * Drives one card of a memory game: its back and symbol faces, reveal clicks, hiding, and a wiggle
 * animation. After SetCard both faces are hidden, and the card ignores clicks until FadeIn has
 * faded the back in and attached the click handler. A click reveals the symbol only when the card
 * is face down and the controller allows reveals, then reports the card to the controller.
 * Unreveal turns the card face down again, and SetNonActive marks it inactive and fades its symbol
 * out.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

using UniRx;

namespace MyBear.Minigames.Memory
{
    public class MemoryCard : MonoBehaviour
    {
        [SerializeField]
        private GameObject _back;
        [SerializeField]
        private GameObject _symbol;
        [SerializeField]
        private Transform _coinSlot;

        [Space]
        [SerializeField]
        private GameObject _fxOnHide;

        private MemoryController _controller;
        private Tweener _tweenerRotation;

        private int _id;
        private bool _isRevealed;

        public int Id { get { return _id; } }
        public Transform CoinSlot { get { return _coinSlot; } }

        public bool IsActive { get; private set; }
        public bool IsPlus { get; private set; }
        /// <summary>
        /// Setting this keeps exactly one face visible: the back when hidden, the symbol when
        /// revealed.
        /// </summary>
        public bool IsRevealed {
            get {
                return _isRevealed;
            }
            private set {
                _isRevealed = value;
                _back.SetActive (!_isRevealed);
                _symbol.SetActive (_isRevealed);
            }
        }

        public void SetCard (int id, bool isPlus, Sprite image, MemoryController controller) 
        {
            _fxOnHide.SetActive (false);

            this.IsActive = true;
            this._controller = controller;
            this._id = id;
            _symbol.GetComponent <Image> ().sprite = image;

            IsPlus = isPlus;

            _back.SetActive(false);
            _symbol.SetActive(false);
        }

        void OnClick ()
        {
            if (!IsRevealed && _controller.CanReveal)
            {
                IsRevealed = true;
                _controller.OnCardRevealed (this);
            }
        }

        public Tweener SetNonActive (float duration) 
        {
            _fxOnHide.SetActive (true);

            this.IsActive = false;

            _back.SetActive(false);
            Image fronImage = _symbol.GetComponent<Image>();
            // Returns the alpha tween so callers can wait on it or chain it; the symbol is
            // deactivated only once the fade finishes.
            return DOTween.ToAlpha(() => fronImage.color, color => fronImage.color = color, 0f, duration).OnComplete(() => {
                _symbol.SetActive(false);
            });
        }

        public void Unreveal () 
        {
            IsRevealed = false;
        }

        public IObservable<Unit> FadeIn (float secs) 
        {
            // Nothing runs until subscription. The sequence completes with no values once the back
            // is fully opaque, and disposing the subscription does not stop the tween.
            return Observable.Create<Unit>(obs => {
                Image backImage = _back.GetComponent <Image> ();
                _back.SetActive(true);
                backImage.color = new Color (backImage.color.r, backImage.color.g, backImage.color.b, 0f);

                DOTween.ToAlpha (() => backImage.color, (c) => backImage.color = c, 1f, secs).OnComplete(() => {
                    GetComponent<Button>().onClick.AddListener(OnClick);

                    obs.OnCompleted();
                });

                return Disposable.Empty;
            });
        }

        /// <summary>
        /// Wiggles around z in three steps chained through completion callbacks: to angle over a
        /// quarter of the time, to minus angle over half, then to 360 over the last quarter. With
        /// duration 1 and angle 15, that is 0.25 s to 15, 0.5 s to -15, then 0.25 s to 360, which
        /// is the same pose as 0.
        /// </summary>
        public void Rotate (float duration, float angle) 
        {
            RotateTransform(angle, duration / 4, () => {
                RotateTransform(-angle, duration / 2, () => {
                    RotateTransform(360, duration / 4);
                });
            });
        }

        public void StopRotation()
        {
            // _tweenerRotation holds only the current step. Killing it stops the whole chain,
            // because each next step starts only from the previous step's completion callback.
            if (this._tweenerRotation!=null && this._tweenerRotation.IsPlaying()) {
                this._tweenerRotation.Kill();
            }
            this.transform.rotation = Quaternion.Euler (Vector3.zero);
        }

        Tweener RotateTransform (float target, float duration, Action onComplete = null) 
        {
            Tweener tweener = DOTween.ToAxis (() => this.transform.rotation.eulerAngles, 
                (angles) => this.transform.rotation = Quaternion.Euler (angles),
                target, duration, AxisConstraint.Z);
            if (onComplete != null) {
                tweener.OnComplete (() => {onComplete ();} );
            }
            this._tweenerRotation = tweener;
            return tweener;
        }
    }
}
