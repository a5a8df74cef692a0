/*
 * Runs one "Action" animation through a bool parameter on Handler. Play first invokes
 * OnAnimationStart, then sets the bool. When the "Base Layer.Action" state is left, the bool is
 * cleared again, so the action does not replay on its own.
 */
namespace DRARITEC.Crafties.Animation
{
    using System;
    using DRARITEC.Animation;

    public class SingleActionAnimationController : BaseAnimationController
    {
        public Action OnAnimationStart;

        protected override void Init()
        {
            base.Init();
            Handler.AddLeaveHandler("Base Layer.Action", OnAnimationEnd);
        }

        public void Play()
        {
            if (OnAnimationStart != null)
            {
                OnAnimationStart();
            }

            Handler["Action"] = true;
        }

        public void Stop()
        {
            Handler["Action"] = false;
        }

        private void OnAnimationEnd()
        {
            Handler["Action"] = false;
        }
    }
}
