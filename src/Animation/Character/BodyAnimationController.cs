/*
 * Base class for clickable parts of the character. It requires a collider, finds the animation
 * controller among its parents, and shares click state across all instances through static fields.
 */
using DRARITEC.Animation;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace Animation.Character
{
    [RequireComponent(typeof(Collider))]
    public class BodyAnimationController : SceneObject
    {
        /// <summary>
        /// The fields are static, so each instance's Start resets the last clicked part and the
        /// block for every instance.
        /// </summary>
        protected static BodyAnimationController PrevClick;

        protected static bool Block = false;
        
        protected BaseAnimationController BaseController;

        protected virtual void Start()
        {
            PrevClick = null;
            Block = false;
            BaseController = GetComponentInParent<BaseAnimationController>();
        }
    }
}
