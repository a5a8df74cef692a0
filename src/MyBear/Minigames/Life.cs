/*
 * A life icon that removes itself after its destroy animation: StartDestroy sets the animator's
 * isDestroy flag, and the animation event subscribed in Start then destroys the GameObject.
 */
using UnityEngine;

using UnityDI.SceneObjectBinding;

namespace MyBear.Minigames
{
    public class Life : SceneObject
    {
        public Animator LifeAnimator;

        public void Start()
        {
            this.LifeAnimator.GetBehaviour<DRARITEC.DormeNo.MechanimAnimationEvent>().AnimationEventFrameReached += EndDestroy;
        }

        public void StartDestroy()
        {
            this.LifeAnimator.SetBool("isDestroy", true);
        }

        private void EndDestroy(Animator animator)
        {
            Destroy(this.gameObject);
        }
    }
}
