using System;
using System.IO;
using QuaroLor;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Media
{
    // In-house ads: settings and banners from the ad server (a folder), shown on room changes in the UI's banner root.
    public class AdsTests : MediaTest
    {
        /// <summary>
        /// The path of the instantiated banner. GameObject.Find returns null once the banner is
        /// destroyed, which is how the tests tell that it is gone.
        /// </summary>
        private const string Banner = "UiController/BannerRoot/Banner(Clone)";

        private void GoTo(string room)
        {
            // The room name is passed as the argument of ChangeState through the host's call
            // command. Banners are shown in response to these changes.
            Game.Run("call EnvironmentStateController EnvironmentStateController.ChangeState " + room);
        }

        [Fact]
        public void TheAdServersBannerShowsOnEveryRoomChangeButTheFirstAndOpensItsPageOrCloses()
        {
            SavedGame();
            // AdServer uses Game and QuaroLorMain.Instance, so it must run after SavedGame has
            // started the host.
            AdServer();
            Assert.True(QuaroLorMain.Instance.CanShowAnything());
            // Reading the server leaves its banner picture in the data folder before any banner is
            // shown.
            Assert.True(File.Exists(DataFile("QuaroLor/b1.png")));
            GoTo("Bedroom");
            // The first room change of the session shows no banner.
            Assert.Null(GameObject.Find(Banner));
            GoTo("Bathroom");
            // Checks the picture's texture width, so the downloaded image and not just an empty
            // RawImage is on screen.
            Assert.Equal(4, Find<RawImage>(Banner + "/Picture").texture.width);
            Game.Run("click " + Banner + "/Picture");
            Assert.Contains("https://studio.example/b1", StandInHost.OpenedUrls);
            Game.Run("click " + Banner + "/Close");
            Assert.Null(GameObject.Find(Banner));
            Assert.Empty(StandInHost.Errors);
        }

        [Fact]
        public void WithoutAConnectionABannerClickOpensNothing()
        {
            SavedGame();
            AdServer();
            GoTo("Bedroom");
            GoTo("Bathroom");
            // The banner from the second room change is still open, so only the click without a
            // connection is being tested.
            Game.Run("network off");
            Game.Run("click " + Banner + "/Picture");
            Assert.Empty(StandInHost.OpenedUrls);
        }

        [Fact]
        public void AdsKeepTheirIntervalAndTheirLimitPerSession()
        {
            SavedGame();
            // Trace: the first change shows nothing, the second shows banner one, and the third
            // change inside the interval shows nothing. After one minute the fourth change shows
            // banner two. After another minute the fifth change shows nothing, because the limit
            // of two has been reached.
            AdServer("{\"Enabled\":true,\"IntervalBetweenBanners\":1,\"MaxBannersPerSession\":2}");
            GoTo("Bedroom");
            GoTo("Bathroom");
            Game.Run("click " + Banner + "/Close");
            GoTo("Bedroom");
            Assert.Null(GameObject.Find(Banner));
            StandInHost.AdvanceClock(TimeSpan.FromMinutes(1));
            GoTo("Bathroom");
            Game.Run("click " + Banner + "/Close");
            StandInHost.AdvanceClock(TimeSpan.FromMinutes(1));
            GoTo("Bedroom");
            Assert.Null(GameObject.Find(Banner));
        }

        // A video and a banner that cannot be shown, the banner prefab having lost its view: the request says nothing
        // was shown and nothing is reported shown.
        [Fact]
        public void AnAdThatFailsToShowIsNotReportedShown()
        {
            SavedGame();
            AdServer("{\"Enabled\":true,\"MaxBannersPerSession\":3,\"MaxVideosPerSession\":3}");
            // Replaces the server's banner list with a video entry and a plain banner. The pause,
            // resume and wait that follow make the ad system read it again, as AdServer does.
            File.WriteAllText(DataFile("adserver/banners.json"), "[{\"Id\":\"v1\",\"Picture\":\"b1.png\",\"Video\":true},{\"Id\":\"b2\",\"Picture\":\"b2.png\"}]");
            Game.Run("pause");
            Game.Run("resume");
            Game.Run("wait 1");
            // Removes the view component from the prefab so any banner made from it cannot be
            // shown. The cast is needed because DestroyImmediate takes a UnityEngine.Object.
            UnityEngine.Object.DestroyImmediate((Component)QuaroLorMain.Instance.BannerPrefab.GetComponent<IBannerView>());
            var shown = 0;
            // Subscribed before the show call, so any shown report during it would be counted.
            QuaroLorMain.Instance.BannerShown += id => shown++;

            Assert.False(QuaroLorMain.Instance.ShowBannerIfPossible(null));
            Assert.Equal(0, shown);
        }

        [Fact]
        public void NoAdsOnceTheServerTurnsThemOff()
        {
            SavedGame();
            AdServer();
            // The second call copies the server files again and then overwrites only
            // frequency.json with Enabled false, before the re-read.
            AdServer("{\"Enabled\":false}");
            Assert.False(QuaroLorMain.Instance.CanShowAnything());
            GoTo("Bedroom");
            GoTo("Bathroom");
            Assert.Null(GameObject.Find(Banner));
        }
    }
}
