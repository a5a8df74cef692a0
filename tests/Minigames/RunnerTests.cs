/*
 * Loads the runner scene from the console and watches it through the Rig object and the bear under
 * it. The rig's x position is the distance run, the bear's z is its lane and its y is its height.
 * StartRunning waits 3.5 s, half a second past the start of the run, so drags act on a bear that
 * is already running. A drag on the input canvas is the swipe, and game-over, continue and leaving
 * go through the shared minigame windows.
 */
using System.Linq;
using MyBear.Runner;
using UnityEngine;
using Xunit;

namespace Tests.Minigames
{
    // The runner scene over the game: after 3 s the bear runs along the track (8 units a second, cells of 3): a start
    // piece, three coins in the middle lane, walls across the middle and left lanes, a plain piece, then a bonus in the
    // right lane before a small wall in that lane.
    public class RunnerTests : MinigameTest
    {
        private const string Input = "RunnerCanvas/RunnerInput(Clone)";

        private static float Ran()
        {
            return GameObject.Find("Rig").transform.position.x;
        }

        private static Transform Bear()
        {
            return GameObject.Find("Rig/RunnerBear(Clone)").transform;
        }

        private void StartRunning()
        {
            StartGame();
            Open("Runner");
            Game.Run("wait 3.5");
        }

        [Fact]
        public void TheBearRunsForCoinsUntilItCrashesAndRefusingTheContinueLeavesTheRunner()
        {
            StartGame();
            Open("Runner");
            Assert.Contains("Runner", StandInHost.LoadedScenes);
            Assert.Null(GameObject.Find("UiController/MainInterface(Clone)"));
            // After 8 s the bear has run into the walls across the middle lane, so the game-over
            // window is up by then.
            Game.Run("wait 8");

            var runner = Object.FindObjectOfType<RunnerController>();
            Assert.True(runner.Score > 0);
            Assert.Equal((runner.Score + 30).ToString(), Text("RunnerCanvas/RunnerUi(Clone)/Score/label"));
            Game.Run("click UiController/MiniGameGameOver(Clone)/buttonClose");
            Game.Run("frames 2");

            // Refusing the continue unloads the scene and its rig and brings the main interface
            // back.
            Assert.DoesNotContain("Runner", StandInHost.LoadedScenes);
            Assert.Null(GameObject.Find("Rig"));
            Assert.NotNull(GameObject.Find("UiController/MainInterface(Clone)"));
            Assert.Empty(StandInHost.Errors);
        }

        [Fact]
        public void ASwipeToTheFreeLaneMissesTheWallsAndABonusBreaksThroughTheNextOne()
        {
            StartRunning();
            // A drag of 100 to the right moves the bear into the right lane, where z is -2 and no
            // wall crosses it before the bonus.
            Game.Run("drag " + Input + " 100 0");
            Game.Run("wait 7");

            Assert.Equal(-2, Bear().position.z, 3);
            // 7 s at 8 units a second is 56, so a run past 54 means the bear was never stopped.
            Assert.True(Ran() > 54);
            Assert.Null(GameObject.Find("UiController/MiniGameGameOver(Clone)"));
        }

        [Fact]
        public void ASwipeUpJumpsAndTheBearLandsAgain()
        {
            StartRunning();
            Game.Run("drag " + Input + " 0 100");
            // 0.15 s after the upward drag the bear is above 1.5; a second later it is back at its
            // running height of 0.5.
            Game.Run("wait 0.15");

            Assert.True(Bear().position.y > 1.5f);
            Game.Run("wait 1");
            Assert.Equal(0.5f, Bear().position.y, 3);
        }

        [Fact]
        public void AContinueAfterACrashClearsTheWallsAndRunsOn()
        {
            StartRunning();
            // 3.5 + 4.5 = 8 s after opening, the same point at which the first test finds the bear
            // crashed in the middle lane.
            Game.Run("wait 4.5");
            var crashedAt = Ran();
            Game.Run("click UiController/MiniGameGameOver(Clone)/buttonHard");
            Game.Run("wait 2");

            // The continue costs 5 of the save's 10 hard. In the 2 s that follow, the bear must
            // cover more than 10 units of the 16 possible at full speed.
            Assert.Equal(5, State.Money.GetMoneyVal(MyBear.Store.Currencies.Hard));
            Assert.True(Ran() > crashedAt + 10);
            Assert.Null(GameObject.Find("UiController/MiniGameGameOver(Clone)"));
            Assert.Null(GameObject.Find("UiController/MinigamesView(Clone)"));
        }

        // A shake asked for while the camera still shakes leaves the camera where it rested before the first one.
        [Fact]
        public void AShakeDuringAShakeLeavesTheCameraWhereItRested()
        {
            StartGame();
            Open("Runner");
            var camera = GameObject.Find("Rig/Camera").transform;
            var rest = camera.localPosition;
            Game.Run("call Rig/Camera ShakingObject.IsShakingCamera 0 1 0.1");
            Game.Run("frames 1");
            Game.Run("call Rig/Camera ShakingObject.IsShakingCamera 0 0.1 1");
            Game.Run("wait 1");
            Assert.Equal(rest, camera.localPosition);
        }

        [Fact]
        public void TheBackButtonLeavesTheRunner()
        {
            StartRunning();
            Game.Run("click RunnerCanvas/RunnerUi(Clone)/backButton");
            Game.Run("frames 2");

            Assert.DoesNotContain("Runner", StandInHost.LoadedScenes);
            Assert.NotNull(GameObject.Find("UiController/MainInterface(Clone)"));
        }
    }
}
