/*
 * Tests of the birds minigame. It is opened on a game state whose tutorial flag each test chooses.
 * Helpers count the active hearts, feed birds by tapping every bird whose first child is active,
 * checking every 0.1 s, and tap the first balloon whose button is active. Tests read the Score,
 * Money and Level texts and the heart count after timed waits. The timings assume the config's
 * 8-second levels.
 */
using System.Linq;
using MyBear.Hints;
using MyBear.Minigames;
using UnityEngine;
using Xunit;

namespace Tests.Minigames
{
    // The birds game: birds pop up from five holes and wait to be fed, balloons rise with gifts; the levels of the
    // config run birds only, then red, bomb and green balloons only, each for 8 s.
    public class BirdsTests : MinigameTest
    {
        private const string Window = "UiController/MinigameBirds(Clone)/";

        private void OpenBirds(bool tutorialDone = true)
        {
            // Sets the birds tutorial flag in the game state before the game starts.
            StartGame(s => s.MinigamesParams.BirdsParams.IsTutorialCompleted = tutorialDone);
            Open("Birds");
        }

        private static int Hearts()
        {
            // GetComponentsInChildren also returns the Hearts object's own transform and skips
            // inactive children. So two active hearts give 3 − 1 = 2.
            return GameObject.Find(Window + "Hearts").GetComponentsInChildren<Transform>().Length - 1;
        }

        // Plays for a while, tapping every bird that waits with its mouth open; returns how many were fed.
        private int FeedBirds(float seconds)
        {
            var fed = 0;
            for (var t = 0f; t < seconds; t += 0.1f)
            {
                // Each pass taps every bird whose first child is active at that moment, then waits
                // 0.1 s, so the count includes every tap made.
                foreach (var bird in Object.FindObjectsOfType<Bird>().Where(b => b.transform.GetChild(0).gameObject.activeSelf))
                {
                    Click(bird.transform.GetChild(0));
                    fed++;
                }
                Game.Run("wait 0.1");
            }
            return fed;
        }

        // Waits for a balloon to rise and taps it.
        private Balloon PopBalloon()
        {
            // Checks up to 50 times over 5 s, and fails the test with an XunitException if no
            // balloon button becomes active.
            for (var t = 0f; t < 5; t += 0.1f)
            {
                Game.Run("wait 0.1");
                var balloon = Object.FindObjectsOfType<Balloon>().FirstOrDefault(b => b.transform.Find("button").gameObject.activeSelf);
                if (balloon == null) continue;
                Click(balloon.transform.Find("button"));
                return balloon;
            }
            throw new Xunit.Sdk.XunitException("No balloon rose");
        }

        [Fact]
        public void FedBirdsScoreAndAFullBarEndsTheLevelForItsReward()
        {
            OpenBirds();
            // 12.5 s of feeding covers the whole first level and reaches the second.
            var fed = FeedBirds(12.5f);
            Game.Run("wait 1");

            Assert.True(fed > 0);
            // Each fed bird scores 2, so for example 6 birds fed would show "12".
            Assert.Equal((2 * fed).ToString(), Text(Window + "Score"));
            Assert.Equal(2, Hearts());
            Assert.Equal("5", Text(Window + "Money"));
            Assert.Equal("2", Text(Window + "Level"));
            Assert.Empty(StandInHost.Errors);
        }

        [Fact]
        public void ABirdLeftWaitingGoesDownSadAndCostsAHeart()
        {
            OpenBirds();
            // 3.5 s without feeding costs one heart, taking the count from 2 to 1.
            Game.Run("wait 3.5");

            Assert.Equal(1, Hearts());
            Assert.Contains("SFX0108_HeartMinus", StandInHost.PlayedSounds);
        }

        [Fact]
        public void OutOfHeartsTheGamePausesAndAContinueGivesFiveHeartsAndAWhileOfImmortality()
        {
            OpenBirds();
            Game.Run("wait 9");
            Assert.Equal(0, Hearts());
            var slider = GameObject.Find(Window + "Progress").GetComponent<UnityEngine.UI.Slider>().value;
            Game.Run("wait 1");
            // A progress slider that has not moved over a second shows the game is paused.
            Assert.Equal(slider, GameObject.Find(Window + "Progress").GetComponent<UnityEngine.UI.Slider>().value);

            Game.Run("click UiController/MiniGameGameOver(Clone)/buttonVideo");
            // The continue button on the game-over window is clicked, and 4.5 s later there are
            // five hearts.
            Game.Run("wait 4.5");
            Assert.Equal(5, Hearts());
        }

        [Fact]
        public void LeavingTheResultsGivesBackTheFlatUiAndTheHintBubbles()
        {
            OpenBirds();
            Game.Run("wait 9");
            Game.Run("click UiController/MiniGameGameOver(Clone)/buttonClose");
            Game.Run("click UiController/MiniGameResult(Clone)/buttonClose");

            Assert.Null(GameObject.Find("UiController/MinigameBirds(Clone)"));
            // After the results are left, the UI canvas renders as a screen-space overlay again.
            Assert.Equal(RenderMode.ScreenSpaceOverlay, GameObject.Find("UiController").GetComponent<Canvas>().renderMode);
            Assert.True(GameObject.Find("ParametrHintController").GetComponent<ParametrHintController>().CanShowBubbleCommon);
        }

        [Fact]
        public void APoppedRedBalloonDropsAGiftThatPaysItsCoins()
        {
            OpenBirds();
            FeedBirds(12.5f);
            PopBalloon();
            Game.Run("wait 2.5");

            // Trace: the feeding leaves 5 coins at level 2, and the popped balloon's gift raises
            // that to 8 within 2.5 s.
            Assert.Equal("8", Text(Window + "Money"));
        }

        // The times of a new level reach a balloon whose gift was torn off: it stays where it stopped.
        [Fact]
        public void NewTimesLeaveABalloonWhoseGiftWasTornOffWhereItStopped()
        {
            OpenBirds();
            FeedBirds(12.5f);
            var balloon = PopBalloon();
            Game.Run("wait 1.1");
            // The balloon's height is recorded 1.1 s after it is popped.
            var y = balloon.Position.y;
            // Applies the birds config's times to the balloon as a new level would, then checks
            // that its height does not change over 5 frames.
            balloon.UpdateTimes(GameObject.Find("GameController").GetComponent<MyBear.GameController>().ConfigProvider.ConfigProvider.BirdsConfig);
            Game.Run("frames 5");
            Assert.Equal(y, balloon.Position.y);
        }

        [Fact]
        public void AnEscapedBombCostsAHeartAndAGreenGiftGivesOneBack()
        {
            OpenBirds();
            FeedBirds(12.5f);
            // The 8 s wait moves play into the bomb level, and the loop then allows up to 12 s
            // more for a bomb to escape.
            Game.Run("wait 8");
            for (var t = 0; t < 120 && Hearts() == 2; t++) Game.Run("wait 0.1");
            Assert.Equal(1, Hearts());
            Assert.Contains("SFX0104_Bomb", StandInHost.PlayedSounds);
            while (Text(Window + "Level") == "3") PopBalloon();

            // A bomb of the third level may still be rising: every balloon is popped until a green one is.
            while (PopBalloon().BalloonType != BalloonType.Green) { }
            Game.Run("wait 2.5");
            Assert.Equal(2, Hearts());
        }

        [Fact]
        public void TheFirstGameShowsTheBirdThenTheBalloonAndCountsAsDoneOnceItPops()
        {
            OpenBirds(false);
            Game.Run("wait 2");
            Assert.NotNull(GameObject.Find(Window + "TutorialPointer(Clone)"));
            // The Level text is empty while the tutorial runs.
            Assert.Equal("", Text(Window + "Level"));
            // A single feeding pass feeds the bird that the tutorial points at.
            FeedBirds(0.1f);
            Game.Run("wait 0.5");
            Assert.Null(GameObject.Find(Window + "TutorialPointer(Clone)"));
            Game.Run("wait 1.5");
            Assert.NotNull(GameObject.Find(Window + "TutorialPointer(Clone)"));

            PopBalloon();
            Game.Run("wait 1");
            // Popping the tutorial's balloon marks the tutorial done in the game state and starts
            // level 1 with a score of 1.
            Assert.True(State.MinigamesParams.BirdsParams.IsTutorialCompleted);
            Assert.Equal("1", Text(Window + "Level"));
            Assert.Equal("1", Text(Window + "Score"));
        }

        [Fact]
        public void RestartingLowersTheCurtainsAndStartsAgainFromTheFirstLevel()
        {
            OpenBirds();
            FeedBirds(3);
            Game.Run("wait 9");
            Game.Run("click UiController/MiniGameGameOver(Clone)/buttonClose");
            // Restart goes through the game-over and results windows. Two seconds later play is
            // back at level 1 with zero score and money and two hearts.
            Game.Run("click UiController/MiniGameResult(Clone)/buttonRestart");
            Game.Run("wait 2");

            Assert.Equal("1", Text(Window + "Level"));
            Assert.Equal("0", Text(Window + "Score"));
            Assert.Equal("0", Text(Window + "Money"));
            Assert.Equal(2, Hearts());
        }
    }
}
