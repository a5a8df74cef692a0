/*
 * Exposes the sibling SingleActionAnimationController as an effect that reports when its animation
 * ends. Start looks up the controller and logs an error if it is missing.
 */
namespace DRARITEC.Crafties.Animation
{
    using System;
    using UnityDI.SceneObjectBinding;
    using UnityEngine;

    public class SingleAnimationEffect : SceneObject, IEffect
    {
        private SingleActionAnimationController _anim;

        public void Start()
        {
            this._anim = this.GetComponent<SingleActionAnimationController>();

            if (this._anim == null)
            {
                Debug.LogError("На объекте " + this.gameObject.name + " забыли добавить SingleActionAnimationController");
            }
        }

        public void Play(Action onAnimationEnd)
        {
            if (this._anim != null)
            {
                // onLeave is declared before it is assigned so the lambda can unregister itself.
                // The callback therefore fires once per Play. With no controller, onAnimationEnd
                // is never called.
                Action onLeave = null;
                onLeave = () =>
                {
                    this._anim.Handler.RemoveLeaveHandler("Base Layer.Action", onLeave);
                    onAnimationEnd();
                };
                this._anim.Handler.AddLeaveHandler("Base Layer.Action", onLeave);
                this._anim.Play();                
            }
        }
    }
}
