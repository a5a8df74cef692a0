using System;
using Xunit;

namespace Tests.Core
{
    // The bear's parameters change with time once the tutorial is done (ParametrConfig.TimeParametrs: hunger -1 a
    // minute; fatigue -1 a minute awake, +2 asleep), also for the time the game spent paused.
    public class TimeParamsTests : PlayerTest
    {
        [Fact]
        public void ParametersChangeEveryMinuteOfPlay()
        {
            var game = Game.AfterTutorial();
            var bear = Game.State.CharacterParams;
            game.Run("wait 61");
            Assert.Equal(99, bear.Hunger.Value);
            Assert.Equal(99, bear.Fatigue.Value);

            bear.Fatigue.Sleeping = true;
            game.Run("wait 60");
            Assert.Equal(98, bear.Hunger.Value);
            Assert.Equal(100, bear.Fatigue.Value);
            Assert.Empty(UnityEngine.StandInHost.Errors);
        }

        [Fact]
        public void TimeAwayIsCaughtUpOnResume()
        {
            var game = Game.AfterTutorial();
            var bear = Game.State.CharacterParams;
            game.Run("pause");
            UnityEngine.StandInHost.AdvanceClock(TimeSpan.FromMinutes(10));
            game.Run("resume");
            Assert.Equal(90, bear.Hunger.Value);
            Assert.Equal(90, bear.Fatigue.Value);
        }

        // Fatigue 91 asleep takes (100 - 91) / (2 per 60 s) = 270 s to sleep off (4 whole minutes: +8); the bear then
        // wakes and the other 330 s of the 10 minutes away count as awake time (5 whole minutes: -5).
        [Fact]
        public void ASleepingBearSleepsOffItsFatigueThenWakesForTheRestOfTheTimeAway()
        {
            var game = Game.AfterTutorial(s => { s.CharacterParams.Fatigue.Value = 91; s.CharacterParams.Fatigue.Sleeping = true; });
            var bear = Game.State.CharacterParams;
            game.Run("pause");
            UnityEngine.StandInHost.AdvanceClock(TimeSpan.FromMinutes(10));
            game.Run("resume");
            Assert.False(bear.Fatigue.Sleeping);
            Assert.Equal(94, bear.Fatigue.Value);
            Assert.Equal(95, bear.Hunger.Value);
        }
    }
}
