/*
 * Runs RuntimeTimer inside a minimal scene and counts how often scheduled actions fire as the
 * host's clock and frames move on.
 */
using System;
using DRARITEC.TimeManagement;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using Xunit;

namespace Tests.Core
{
    public class RuntimeTimerTests : PlayerTest
    {
        /// <summary>
        /// Registers the singletons and the TimerUpdater scene object, loads a scene whose factory
        /// makes that object, and returns the timer the updater was given.
        /// </summary>
        private static RuntimeTimer StartTimerScene()
        {
            var builder = new SceneObjectBuilder();
            builder.RegisterSingleton<CurrentTimeProvider>();
            builder.RegisterSingleton<RuntimeTimer>();
            builder.RegisterSceneObject<TimerUpdater>("TimeUpdater", null);
            StandInHost.RegisterScene("Game", () => new GameObject("TimeUpdater").AddComponent<TimerUpdater>());
            StandInHost.LoadScene("Game");
            return GameObject.Find("TimeUpdater").GetComponent<TimerUpdater>().RunTimeTimer;
        }

        [Fact]
        public void ActionRunsOnceWhenItsGameTimeHasPassed()
        {
            var timer = StartTimerScene();
            var calls = 0;
            timer.Invoke(() => calls++, 2f);
            StandInHost.Wait(1.9f);
            Assert.Equal(0, calls);
            StandInHost.Wait(0.2f);
            // Scheduled 2 s ahead: nothing at 1.9 s, one call by 2.1 s, and none more by 5.1 s.
            Assert.Equal(1, calls);
            StandInHost.Wait(3f);
            Assert.Equal(1, calls);
        }

        [Fact]
        public void CancelledOrRescheduledActionKeepsOnlyItsLastTime()
        {
            var timer = StartTimerScene();
            var cancelled = 0;
            var moved = 0;
            Action cancel = () => cancelled++;
            Action move = () => moved++;
            timer.Invoke(cancel, 1f);
            timer.Invoke(move, 1f);
            // The DateTime overload moves the same action a day ahead; with an hour passed neither
            // action runs, so the 1 s time was replaced, not kept.
            timer.Invoke(move, DateTime.UtcNow.AddDays(1));
            timer.Cancel(cancel);
            StandInHost.AdvanceClock(TimeSpan.FromHours(1));
            StandInHost.Frames(2);
            Assert.Equal(0, cancelled);
            Assert.Equal(0, moved);
        }
    }
}
