/*
 * Tests of the rate-the-app window. It is opened by calling ShowRateAppWindow with a moment name
 * and a number, as the level and album windows do. The window moves between its Review, Rate and
 * Feedback parts as buttons are clicked. Each path ends with the saved RateAppState set to Rated,
 * Later or Never, and that state decides whether later offers open the window.
 */
using Config.MyBearConfig.RateApp;
using UnityEngine;
using Xunit;

namespace Tests.Media
{
    // The rate-the-app window, offered at the moments the config lists (as the level and album windows ask for it).
    public class RateAppTests : MediaTest
    {
        private const string Window = "UiController/RateAppWindow(Clone)";

        /// <summary>
        /// Reads RateAppState from the live game state held by the GameController.
        /// </summary>
        private static RateAppConfig.State State
        {
            get { return GameObject.Find("GameController").GetComponent<MyBear.GameController>().GameStateProvider.GameState.RateAppState; }
        }

        private void Offer(string moment)
        {
            // A moment such as "NewLevel 3" reaches the controller as two arguments: the moment
            // name and its number.
            Game.Run("call AppRatingController AppRatingController.ShowRateAppWindow " + moment);
        }

        [Fact]
        public void APlayerWhoLikesTheGameIsSentToTheStore()
        {
            SavedGame();
            Offer("NewLevel 3");
            Assert.NotNull(GameObject.Find(Window + "/Review"));
            // The Rate part appears only after the player answers Like in the Review part.
            Assert.Null(GameObject.Find(Window + "/Rate"));
            Game.Run("click " + Window + "/Review/Like");
            // The Store button's TapSound handler is called directly before the click, and
            // PlayedSounds then holds Tap.
            Game.Run("call " + Window + "/Rate/Store TapSound.OnClick");
            Game.Run("click " + Window + "/Rate/Store");
            Assert.Contains("Tap", StandInHost.PlayedSounds);
            // Single also proves that the store link was the only URL opened.
            Assert.Equal("itms-apps://itunes.apple.com/app/YOUR_APPLE_APP_ID", Assert.Single(StandInHost.OpenedUrls));
            Assert.Equal(RateAppConfig.State.Rated, State);
            Assert.Null(GameObject.Find(Window));
            Assert.Empty(StandInHost.Errors);
        }

        [Fact]
        public void APlayerWhoDislikesItCanWriteToSupportAndIsAskedLater()
        {
            SavedGame();
            Offer("AlbumPage 0");
            Game.Run("click " + Window + "/Review/Dislike");
            Game.Run("click " + Window + "/Feedback/Write");
            Assert.Contains("mailto:support@studio.example", StandInHost.OpenedUrls);
            // Disliking and then writing to support leaves the state at Later, not Never.
            Assert.Equal(RateAppConfig.State.Later, State);
            Assert.Null(GameObject.Find(Window));
            // With the state at Later, a listed moment opens the window again, and closing it
            // keeps Later.
            Offer("NewLevel 3");
            Game.Run("click " + Window + "/Close");
            Assert.Equal(RateAppConfig.State.Later, State);
            Assert.Null(GameObject.Find(Window));
        }

        [Fact]
        public void TheWindowComesOnlyAtListedMomentsOnceAndNeverAfterNever()
        {
            SavedGame();
            Offer("NewLevel 2");
            Offer("AlbumBlock 0");
            // Neither NewLevel 2 nor AlbumBlock 0 opens the window.
            Assert.Null(GameObject.Find(Window));
            Offer("AlbumBlock 1");
            Game.Run("click " + Window + "/Review/Like");
            Game.Run("click " + Window + "/Rate/Later");
            // The same moment offered a second time does not open the window again.
            Offer("AlbumBlock 1");
            Assert.Null(GameObject.Find(Window));
            Offer("NewLevel 3");
            Game.Run("click " + Window + "/Review/Like");
            Game.Run("click " + Window + "/Rate/Never");
            Assert.Equal(RateAppConfig.State.Never, State);
            // Once the state is Never, even a moment that opened the window before shows nothing.
            Offer("AlbumPage 0");
            Assert.Null(GameObject.Find(Window));
        }
    }
}
