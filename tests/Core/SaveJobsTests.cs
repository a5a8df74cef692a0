/*
 * Each test reads the saved state back through Game.Saved, so the checks are against what reached
 * the prefs file rather than the live state.
 */
using MyBear.Store;
using UnityEngine;
using Xunit;

namespace Tests.Core
{
    // The game saves itself: at once when the room changes (also mid-tutorial), and on pause and quit once the tutorial is done.
    public class SaveJobsTests : PlayerTest
    {
        [Fact]
        public void ANewGameIsSavedAsSoonAsItsFirstRoomShows()
        {
            var game = Game.Start();

            var saved = Game.Saved(game);
            Assert.False((bool)saved["TuttorialComplete"]);
            Assert.Equal(Game.State.Name, (string)saved["Name"]);
            // 50 soft is a new game's starting wallet.
            Assert.Equal(50, (int)saved["Money"]["_money"]["Soft"]);
            Assert.Empty(StandInHost.Errors);
        }

        [Fact]
        public void PauseAndQuitSaveOnlyOnceTheTutorialIsDone()
        {
            var game = Game.Start();
            Game.State.Name = "Midway";
            game.Run("pause");
            game.Run("resume");
            game.Run("quit");
            // Mid-tutorial, neither pause nor quit wrote the new name.
            Assert.NotEqual("Midway", (string)Game.Saved(game)["Name"]);

            game = Game.AfterTutorial();
            Game.State.Name = "Paused";
            game.Run("pause");
            Assert.Equal("Paused", (string)Game.Saved(game)["Name"]);
            game.Run("resume");
            Game.State.Money.AddMoney(Currencies.Hard, 5);
            game.Run("quit");
            // 15 is the new game's 10 hard plus the 5 added after resume, written by the quit.
            Assert.Equal(15, (int)Game.Saved(game)["Money"]["_money"]["Hard"]);
            Assert.Empty(StandInHost.Errors);
        }
    }
}
