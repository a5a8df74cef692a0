using UnityEngine;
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
            Assert.Empty(StandInHost.Errors);
        }

        [Fact]
        public void TimeAwayIsCaughtUpOnResume()
        {
            var game = Game.AfterTutorial();
            var bear = Game.State.CharacterParams;
            Away(game, 10);
            Assert.Equal(90, bear.Hunger.Value);
            Assert.Equal(90, bear.Fatigue.Value);
            Assert.Empty(StandInHost.Errors);
        }

        // Asleep, fatigue rises +2 a minute away until (100 - fatigue) / (2 per 60 s) seconds have passed (the sleep length,
        // counted in whole minutes); the bear then wakes and the rest of the time away counts as awake time.
        [Fact]
        public void ASleepingBearSleepsOffItsFatigueThenWakesForTheRestOfTheTimeAway()
        {
            var game = Game.AfterTutorial(s => { s.CharacterParams.Fatigue.Value = 91; s.CharacterParams.Fatigue.Sleeping = true; });
            var bear = Game.State.CharacterParams;
            Away(game, 2);
            Assert.True(bear.Fatigue.Sleeping);
            Assert.Equal(95, bear.Fatigue.Value);
            Assert.Equal(100, bear.Hunger.Value);

            Away(game, 10);
            Assert.False(bear.Fatigue.Sleeping);
            Assert.Equal(99 - 7, bear.Fatigue.Value);
            Assert.Equal(100 - 7, bear.Hunger.Value);
        }

        [Fact]
        public void BeforeTheTutorialIsDoneTimeAwayChangesNothing()
        {
            var game = Game.Start();
            Away(game, 10);
            Assert.Equal(100, Game.State.CharacterParams.Hunger.Value);
            Assert.False(PlayerPrefs.HasKey("TimeKey"));
        }

        // The game in the background: no frames run while paused, only the device clock moves on.
        private static void Away(Host.GameHost game, int minutes)
        {
            game.Run("pause");
            game.Run("wait " + minutes * 60);
            game.Run("resume");
        }
    }
}
