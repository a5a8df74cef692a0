using System.IO;
using Host;
using MyBear.GameState;
using MyBear.Store;
using UnityEngine;
using Xunit;

namespace Tests.Core
{
    // The game starts through the host as the player starts it: the intro movie, then the main interface and the
    // tutorial's first step (the name window); a second start on the same save plays no movie and keeps the save.
    public class StartTests : PlayerTest
    {
        private static GameState State()
        {
            return GameObject.Find("GameController").GetComponent<MyBear.GameController>().GameStateProvider.GameState;
        }

        private static void AssertStarted()
        {
            Assert.Empty(StandInHost.Errors);
            Assert.Contains("GameScene", StandInHost.LoadedScenes);
            Assert.NotNull(GameObject.Find("UiController/MainInterface(Clone)"));
            Assert.NotNull(GameObject.Find("UiController/EditName(Clone)"));
        }

        [Fact]
        public void TheGameStartsToTheTutorialAndStartsAgainOnItsSave()
        {
            var game = new GameHost(StandInHost.PersistentDataPath);
            game.Run("frames 90");
            Assert.Null(GameObject.Find("UiController/MainInterface(Clone)"));
            game.Run("wait 5");
            AssertStarted();
            var name = State().Name;
            game.Run("quit");

            game = new GameHost(StandInHost.PersistentDataPath);
            game.Run("frames 90");
            AssertStarted();
            Assert.Equal(name, State().Name);
            Assert.Equal(50, State().Money.GetMoneyVal(Currencies.Soft));
            Assert.True(PlayerPrefs.HasKey("Movie"));
        }
    }
}
