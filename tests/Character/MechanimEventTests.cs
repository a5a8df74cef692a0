/*
 * Exercises the animation helpers on bare objects built in each test, with no game loaded.
 * Animators get their controllers from JSON through StandInHost.LoadAnimatorController, and time
 * moves with StandInHost.Frame and Wait. Play and ActionController supply two small state
 * machines, Container and Child build an effect container with its mount points, and Set writes
 * private fields that a test needs to tune. Each test then counts callbacks, or reads positions,
 * alphas or mount points, after its waits.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using DRARITEC.Animation;
using DRARITEC.Crafties.Animation;
using DRARITEC.DormeNo;
using DRARITEC.Unity;
using DRARITEC.Unity.AnimationUtils;
using MyBear.Minigames;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Character
{
    // The frame event that minigame animators carry: once per entry of its state, at its frame or else when the state ends.
    // The state handler and the one-action effect built on animators; effects played on mount points, and their backups;
    // the alpha tween and the shake.
    public class MechanimEventTests : PlayerTest
    {
        /// <summary>
        /// Builds a two-state animator whose looping Play state carries the frame event and leaves
        /// for End at exit time 2.25. Runs it for the given seconds and returns how many frame
        /// events came and how many had come when Play was left.
        /// </summary>
        private static int[] Play(float frame, float seconds)
        {
            var animator = new GameObject("Effect").AddComponent<Animator>();
            animator.runtimeAnimatorController = StandInHost.LoadAnimatorController("{ \"name\": \"Effect\", \"layers\": [ { \"states\": [ "
                + "{ \"name\": \"Play\", \"loop\": true, \"behaviours\": [ { \"type\": \"DRARITEC.DormeNo.MechanimAnimationEvent\", \"_frameToRaiseEvent\": " + frame + " } ] }, "
                + "{ \"name\": \"End\" } ], \"transitions\": [ { \"from\": \"Play\", \"to\": \"End\", \"exitTime\": 2.25 } ] } ] }");
            var calls = new int[2];
            StandInHost.Frame();
            animator.GetBehaviour<MechanimAnimationEvent>().AnimationEventFrameReached += a => calls[0]++;
            // calls[1] copies calls[0] at the exit, so it shows whether the frame event had
            // already come by StateExit.
            animator.GetBehaviour<MechanimAnimationEvent>().StateExit += (a, i, l) => calls[1] = calls[0];
            StandInHost.Wait(seconds);
            return calls;
        }

        [Fact]
        public void TheFrameEventComesOncePerEntryAtItsFrameOrElseWhenTheStateEnds()
        {
            // Frame 0.5 gives nothing by 0.4 seconds and one event by 0.6, and still one after 3
            // seconds although Play loops, so the event counts entries, not loops. Frame 5 is not
            // reached before exit time 2.25, so the event comes at the exit, and calls[1] being 1
            // shows it comes before StateExit.
            Assert.Equal(new[] { 0, 0 }, Play(0.5f, 0.4f));
            Assert.Equal(new[] { 1, 0 }, Play(0.5f, 0.6f));
            Assert.Equal(new[] { 1, 1 }, Play(0.5f, 3));
            Assert.Equal(new[] { 1, 1 }, Play(5, 3));
        }

        /// <summary>
        /// Idle loops until the bool Action is set; then Action, 0.5 long, plays and returns to
        /// Idle at exit time 1.
        /// </summary>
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
            // Declared before they are assigned, so that each lambda can pass itself to its remove
            // call.
            Action enter = null, tick = null;
            enter = () => { calls[0]++; handler.RemoveEnterHandler("Base Layer.Idle", enter); };
            tick = () => { calls[1]++; handler.RemoveHandler("Base Layer.Idle", tick); };
            handler.AddEnterHandler("Base Layer.Idle", enter);
            handler.AddHandlerEveryTick("Base Layer.Idle", tick);
            handler.AddHandlerEveryTick("Base Layer.Idle", () => calls[2]++);

            // Two updates across a frame: the enter handler and the self-removing tick each run
            // once and the kept tick runs twice, giving {1, 1, 2}, so a removal inside a handler's
            // own call skips no other handler.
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
            // Each one-second wait outlasts the 0.5-long action, so the second play starts from
            // Idle and each callback is counted once.
            single.Play(() => calls[0]++);
            StandInHost.Wait(1);
            single.Play(() => calls[1]++);
            StandInHost.Wait(1);
            Assert.Equal(new[] { 1, 1 }, calls);
            Assert.Empty(StandInHost.Errors);
        }

        // An effect container under the owner with one entry: a stretch between two mount points.
        private static FXContainer Container(GameObject owner)
        {
            var prefab = new GameObject("Stretch");
            prefab.AddComponent<PrefabFX>();
            prefab.AddComponent<StretchFX>();
            // The prefab stays inactive, so the activeInHierarchy filters in the test below see
            // only played copies.
            prefab.SetActive(false);
            var container = new GameObject("FX").AddComponent<FXContainer>();
            container.transform.SetParent(owner.transform, false);
            container.AddNewEntry();
            container.ContainerEntries.Last().EntryName = "Stretch";
            container.ContainerEntries.Last().PrefabFX = prefab.GetComponent<PrefabFX>();
            return container;
        }

        private static GameObject Child(GameObject owner, string name)
        {
            var child = new GameObject(name);
            child.transform.SetParent(owner.transform, false);
            return child;
        }

        [Fact]
        public void AnEffectIsMountedOnTheMountPointsOfEachPlay()
        {
            var owner = new GameObject("Owner");
            var container = Container(owner);
            var points = new[] { Child(owner, "A"), Child(owner, "B"), Child(owner, "C"), Child(owner, "D") };
            container.Play("Stretch", new[] { points[0], points[1] });
            StandInHost.Frame();
            // Single throws unless exactly one StretchFX is active; that one holds C and D, the
            // points of the latest play.
            container.Play("Stretch", new[] { points[2], points[3] });
            var effect = UnityEngine.Object.FindObjectsOfType<StretchFX>().Single(fx => fx.gameObject.activeInHierarchy);
            Assert.Equal(new[] { points[2].transform, points[3].transform }, new[] { effect.GetMountPoint(0), effect.GetMountPoint(1) });

            // A play with a null first point still leaves exactly one active PrefabFX, and it is
            // playing.
            container.Play("Stretch", new[] { null, points[3] });
            Assert.True(UnityEngine.Object.FindObjectsOfType<PrefabFX>().Single(fx => fx.gameObject.activeInHierarchy).IsPlaying);
        }

        [Fact]
        public void ABackupOfCompositeEffectsRestoresTheirMountPoints()
        {
            new SceneObjectBuilder();
            var bear = new GameObject("Bear");
            bear.AddComponent<Animator>();
            BaseAnimationController controller = bear.AddComponent<BaseAnimationController>();
            var container = Container(bear);
            var hands = new[] { Child(bear, "Left Hand"), Child(bear, "Right Hand") };
            // One event has both hands as mount points and the other has none, so the round trip
            // must keep set points and leave unset ones null.
            var mounted = new CompositeFXEvent { FXName = "Stretch", AnimationName = "Base Layer.Idle", FXContainer = container };
            mounted.SetMountPoint(0, hands[0]);
            mounted.SetMountPoint(1, hands[1]);
            var unmounted = new CompositeFXEvent { FXName = "Stretch", AnimationName = "Base Layer.Idle", FXContainer = container };
            controller.AnimationEvents = new List<IAnimationEvent> { mounted, unmounted };

            // The proxy captures the controller's settings as XML text, and LoadSettings writes
            // the settings read back from that text into the same controller through ref.
            var xml = new XmlSerializer(typeof(CharacterAnimationControllerXmlProxy));
            var text = new StringWriter();
            xml.Serialize(text, new CharacterAnimationControllerXmlProxy("Bear", controller));
            ((CharacterAnimationControllerXmlProxy)xml.Deserialize(new StringReader(text.ToString()))).LoadSettings(ref controller);

            var restored = controller.AnimationEvents.Cast<CompositeFXEvent>().ToList();
            Assert.Equal(new[] { hands[0], hands[1], null, null },
                new[] { restored[0].GetMountPoint(0), restored[0].GetMountPoint(1), restored[1].GetMountPoint(0), restored[1].GetMountPoint(1) });
        }

        /// <summary>
        /// The field must be declared on the runtime type itself, because GetField with these flags
        /// does not find private fields of base classes.
        /// </summary>
        private static void Set(object target, string field, object value)
        {
            target.GetType().GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(target, value);
        }

        [Fact]
        public void TheAlphaTweenFadesToItsTargetAgainAfterAReverse()
        {
            var image = new GameObject("Fader").AddComponent<Image>();
            image.color = new Color(1, 1, 1, 1);
            var tween = image.gameObject.AddComponent<TweenAlpha>();
            Set(tween, "_tweenTime", 0.5f);
            StandInHost.Frame();
            var alphas = new List<float>();
            // With a half-second tween, each one-second wait lets a play finish: Play fades to 0,
            // PlayReverse returns to 1, and the second Play reaches 0 again.
            foreach (var play in new Action[] { tween.Play, tween.PlayReverse, tween.Play })
            {
                play();
                StandInHost.Wait(1);
                alphas.Add(image.color.a);
            }
            Assert.Equal(new[] { 0f, 1f, 0f }, alphas);
        }

        [Fact]
        public void AShakeAskedForDuringAnotherRunsWholeAndLeavesTheObjectAtRest()
        {
            var shaking = new GameObject("Camera").AddComponent<ShakingObject>();
            var curve = ScriptableObject.CreateInstance<StorableAnimationCurve>();
            // A flat curve at 0.1 keeps the offset off zero for as long as a shake runs.
            curve.Curve = new AnimationCurve { keys = new[] { new Keyframe { time = 0, value = 0.1f }, new Keyframe { time = 1, value = 0.1f } } };
            Set(shaking, "_shakingCameraCurveY", curve);
            StandInHost.Frame();
            shaking.IsShakingCamera(0, 1, 0);
            StandInHost.Wait(0.5f);
            // The second request comes at 0.5 seconds, during the first shake; at 1.4 seconds the
            // object is still off zero, and at 1.9 seconds it rests at the zero local position.
            shaking.IsShakingCamera(0, 1, 0);
            StandInHost.Wait(0.9f);
            Assert.NotEqual(0f, shaking.transform.localPosition.y);
            StandInHost.Wait(0.5f);
            Assert.Equal(Vector3.zero, shaking.transform.localPosition);
        }
    }
}
