using System;
using DRARITEC.Crafties.Animation;
using DRARITEC.DormeNo;
using DRARITEC.Unity.AnimationUtils;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using Xunit;

namespace Tests.Character
{
    // The frame event that minigame animators carry: once per entry of its state, at its frame or else when the state ends.
    // The state handler and the one-action effect built on animators.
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

        private const string ActionController = "{ \"name\": \"Single\", \"parameters\": [ { \"name\": \"Action\", \"type\": \"Bool\" } ], \"layers\": [ { \"states\": [ "
            + "{ \"name\": \"Idle\", \"loop\": true }, { \"name\": \"Action\", \"length\": 0.5 } ], \"transitions\": [ "
            + "{ \"from\": \"Idle\", \"to\": \"Action\", \"conditions\": [ { \"parameter\": \"Action\", \"mode\": \"If\" } ] }, { \"from\": \"Action\", \"to\": \"Idle\", \"exitTime\": 1 } ] } ] }";

        [Fact]
        public void StateHandlersMayRemoveThemselvesWhileTheyRun()
        {
            var animator = new GameObject("Effect").AddComponent<Animator>();
            animator.runtimeAnimatorController = StandInHost.LoadAnimatorController(ActionController);
            StandInHost.Frame();
            var handler = new AnimatorStateHandler(animator);
            var calls = new int[3];
            Action enter = null, tick = null;
            enter = () => { calls[0]++; handler.RemoveEnterHandler("Base Layer.Idle", enter); };
            tick = () => { calls[1]++; handler.RemoveHandler("Base Layer.Idle", tick); };
            handler.AddEnterHandler("Base Layer.Idle", enter);
            handler.AddHandlerEveryTick("Base Layer.Idle", tick);
            handler.AddHandlerEveryTick("Base Layer.Idle", () => calls[2]++);

            handler.Update();
            StandInHost.Frame();
            handler.Update();
            Assert.Equal(new[] { 1, 1, 2 }, calls);
        }

        [Fact]
        public void EachPlayOfTheEffectCallsItsOwnCallbackOnceWhenTheActionEnds()
        {
            new SceneObjectBuilder();
            var effect = new GameObject("Effect");
            effect.AddComponent<Animator>().runtimeAnimatorController = StandInHost.LoadAnimatorController(ActionController);
            effect.AddComponent<SingleActionAnimationController>();
            var single = effect.AddComponent<SingleAnimationEffect>();
            StandInHost.Frame();
            var calls = new int[2];
            single.Play(() => calls[0]++);
            StandInHost.Wait(1);
            single.Play(() => calls[1]++);
            StandInHost.Wait(1);
            Assert.Equal(new[] { 1, 1 }, calls);
            Assert.Empty(StandInHost.Errors);
        }
    }
}
