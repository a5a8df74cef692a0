using System.Linq;
using MyBear.Ui.View.Minigames;
using UnityEngine;
using Xunit;

namespace Tests.Minigames
{
    // The playroom console opens the list of minigames; a game starts from its button while the bear is rested enough.
    public class MinigameLaunchTests : MinigameTest
    {
        [Fact]
        public void TheConsoleListsTheMinigamesByIndexGamesBeforeShowcasesAndAButtonStartsItsGame()
        {
            StartGame();
            // Once the start's fader is gone, a finger on the console, above the bear and to its right on the screen.
            Game.Run("wait 1");
            Game.Run("touch 872 1292");

            var buttons = Object.FindObjectsOfType<MinigameButtonView>();
            Assert.Equal(new[] { "Memory", "Birds", "Labyrinth", "More games", "Runner" }, buttons.Select(b => b.Text.text));
            Click(buttons[0].Button);
            Assert.NotNull(GameObject.Find("UiController/MinigameMemory(Clone)"));
            Assert.Empty(StandInHost.Errors);
        }

        [Fact]
        public void ATiredBearGetsTheRestWindowInsteadOfTheGame()
        {
            StartGame(s => s.CharacterParams.Fatigue.Value = 30);
            Open("Memory");

            Assert.NotNull(GameObject.Find("UiController/RestrictedByEnergy(Clone)"));
            Assert.Null(GameObject.Find("UiController/MinigameMemory(Clone)"));
        }

        [Fact]
        public void TheShowcaseButtonGoesToTheMarketWhichNeedsTheInternet()
        {
            StartGame();
            StandInHost.Reachability = NetworkReachability.NotReachable;
            Open("Market");

            Assert.NotNull(GameObject.Find("UiController/ErrorWindow(Clone)"));
            Assert.Null(GameObject.Find("UiController/MinigameMemory(Clone)"));
        }
    }
}
