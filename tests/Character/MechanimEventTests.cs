using DRARITEC.DormeNo;
using UnityEngine;
using Xunit;

namespace Tests.Character
{
    // The frame event that minigame animators carry: once per entry of its state, at its frame or else when the state ends.
    public class MechanimEventTests : PlayerTest
    {
        private static int[] Play(float frame, float seconds)
        {
            var animator = new GameObject("Effect").AddComponent<Animator>();
            animator.runtimeAnimatorController = StandInHost.LoadAnimatorController("{ \"name\": \"Effect\", \"layers\": [ { \"states\": [ "
                + "{ \"name\": \"Play\", \"loop\": true, \"behaviours\": [ { \"type\": \"DRARITEC.DormeNo.MechanimAnimationEvent\", \"_frameToRaiseEvent\": " + frame + " } ] }, "
                + "{ \"name\": \"End\" } ], \"transitions\": [ { \"from\": \"Play\", \"to\": \"End\", \"exitTime\": 2.25 } ] } ] }");
            var calls = new int[2];
            StandInHost.Frame();
            animator.GetBehaviour<MechanimAnimationEvent>().AnimationEventFrameReached += a => calls[0]++;
            animator.GetBehaviour<MechanimAnimationEvent>().StateExit += (a, i, l) => calls[1] = calls[0];
            StandInHost.Wait(seconds);
            return calls;
        }

        [Fact]
        public void TheFrameEventComesOncePerEntryAtItsFrameOrElseWhenTheStateEnds()
        {
            Assert.Equal(new[] { 0, 0 }, Play(0.5f, 0.4f));
            Assert.Equal(new[] { 1, 0 }, Play(0.5f, 0.6f));
            Assert.Equal(new[] { 1, 1 }, Play(0.5f, 3));
            Assert.Equal(new[] { 1, 1 }, Play(5, 3));
        }
    }
}
