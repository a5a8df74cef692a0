using System.IO;
using System.Linq;
using Host;
using MyBear.GameState;
using MyBear.Store;
using UnityEngine;
using Xunit;

namespace Tests.Core
{
    // The game starts through the host as the player starts it: the splash video, whose end loads the start scene, the
    // intro movie, then the main interface and the tutorial's first step (the name window); a second start on the same
    // save plays no movie and keeps the save.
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
        public void TheSplashVideoPlaysToItsEndThenLoadsTheStartScene()
        {
            var game = new GameHost(StandInHost.PersistentDataPath);
            Assert.Equal(new[] { "Video", "VideoController" }, StandInHost.RootObjects.Select(g => g.name).OrderBy(n => n));
            game.Run("wait 2.9");
            Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING, Object.FindObjectOfType<MediaPlayerCtrl>().GetCurrentState());
            Assert.DoesNotContain("_Start", StandInHost.LoadedScenes);

            game.Run("wait 0.2");
            Assert.Equal(new[] { "_Start" }, StandInHost.LoadedScenes);
            Assert.Null(Object.FindObjectOfType<MediaPlayerCtrl>());
            Assert.NotNull(GameObject.Find("GameDependency"));
            Assert.Empty(StandInHost.Errors);
        }

        [Fact]
        public void TheGameStartsToTheTutorialAndStartsAgainOnItsSave()
        {
            var game = new GameHost(StandInHost.PersistentDataPath).PastSplash();
            game.Run("frames 90");
            Assert.Null(GameObject.Find("UiController/MainInterface(Clone)"));
            game.Run("wait 5");
            AssertStarted();
            var name = State().Name;
            game.Run("quit");

            game = new GameHost(StandInHost.PersistentDataPath).PastSplash();
            game.Run("frames 90");
            AssertStarted();
            Assert.Equal(name, State().Name);
            Assert.Equal(50, State().Money.GetMoneyVal(Currencies.Soft));
            Assert.True(PlayerPrefs.HasKey("Movie"));
        }
    }
}
