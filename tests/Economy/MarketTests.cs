using System.IO;
using System.Linq;
using DRARITEC.Market;
using UnityEngine;
using Xunit;

namespace Tests.Economy
{
    // The cross-promo showcase: its file set comes from the promo server's files (stubs/Servers) read from a file:// root.
    public class MarketTests : EconomyTest
    {
        /// <summary>
        /// The server files sit beside the test binaries under a Servers folder.
        /// </summary>
        private static readonly string Servers = Path.Combine(System.AppContext.BaseDirectory, "Servers");

        private static void Root(string root)
        {
            typeof(LoadingMarket).GetField("_root", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .SetValue(Controller<LoadingMarket>(), "file://" + root);
        }

        // The showcase minigame's button.
        private void ShowMarket()
        {
            Game.Run("call MarketControllerProvider MarketController.ShowMarket");
            Game.Run("frames 10");
        }

        /// <summary>
        /// The "en" folder follows the English system language that EconomyTest sets.
        /// </summary>
        private string Saved(string file) { return Path.Combine(StandInHost.PersistentDataPath, "Market", "en", file); }

        [Fact]
        public void TheShowcaseDownloadsItsFilesShowsThePageAndOpensTheChosenGame()
        {
            Start();
            Root(Servers);
            ShowMarket();

            Assert.Contains("<html class=\"en\">", File.ReadAllText(Saved("index.html")));
            // The downloaded image must match the server's copy byte for byte, and that copy sits
            // under the bundle id's Market/en folder.
            Assert.Equal(File.ReadAllBytes(Path.Combine(Servers, Application.bundleIdentifier, "Market", "en", "game.png")), File.ReadAllBytes(Saved("game.png")));
            var page = Object.FindObjectsOfType<UniWebView>().Single();
            Assert.Equal("file://" + Saved("index.html"), page.url);
            Assert.NotNull(Ui("MarketWindow(Clone)"));

            Game.Run("web com.studio.other");
            Game.Run("wait 0.2");
            Assert.Contains("market://details?id=com.studio.other", StandInHost.OpenedUrls);
            Assert.Null(Ui("MarketWindow(Clone)"));
            Assert.Empty(StandInHost.Errors);
        }

        [Fact]
        public void ClosingThePageClosesTheShowcaseShownAfterAFailedLoad()
        {
            Start();
            // The "down" folder makes the first show fail to load. The second show, with the root
            // restored, must still close fully on "web close" and open no URL.
            Root(Path.Combine(Servers, "down"));
            ShowMarket();
            Root(Servers);
            ShowMarket();
            Game.Run("web close");
            Assert.Null(Ui("MarketWindow(Clone)"));
            Assert.Empty(Object.FindObjectsOfType<UniWebView>());
            Assert.Empty(StandInHost.OpenedUrls);
        }

        [Fact]
        public void FilesWhoseVersionDidNotRiseAreNotFetchedAgain()
        {
            Start();
            Root(Servers);
            ShowMarket();
            Game.Run("web close");
            var cdn = Path.Combine(StandInHost.PersistentDataPath, "cdn");
            var market = Directory.CreateDirectory(Path.Combine(cdn, Application.bundleIdentifier, "Market")).FullName;
            // The new manifest raises index.html to version 2 and keeps game.png at 1. This root
            // has no game.png, so a show with no errors means that file was not requested again.
            File.WriteAllText(Path.Combine(market, "android_files.json"), "{ \"index.html\": 2, \"game.png\": 1 }");
            File.WriteAllText(Path.Combine(market, "index.html"), "<p>new</p>");
            Root(cdn);

            ShowMarket();
            Assert.Equal("<p>new</p>", File.ReadAllText(Saved("index.html")));
            Assert.NotNull(Ui("MarketWindow(Clone)"));
            Assert.Empty(StandInHost.Errors);
        }

        [Fact]
        public void AFileThatFailedToDownloadIsFetchedAtTheNextShow()
        {
            Start();
            var cdn = Path.Combine(StandInHost.PersistentDataPath, "cdn");
            var market = Path.Combine(cdn, Application.bundleIdentifier, "Market");
            Directory.CreateDirectory(Path.Combine(market, "en"));
            // Only the manifest and index.html are copied, with no game.png in the en folder, so
            // that file's download fails on the first show.
            File.Copy(Path.Combine(Servers, Application.bundleIdentifier, "Market", "android_files.json"), Path.Combine(market, "android_files.json"));
            File.Copy(Path.Combine(Servers, Application.bundleIdentifier, "Market", "index.html"), Path.Combine(market, "index.html"));
            Root(cdn);
            ShowMarket();
            Game.Run("web close");
            Assert.False(File.Exists(Saved("game.png")));

            // Once the file exists on the root, the next show fetches it, even though its version
            // did not change.
            File.WriteAllText(Path.Combine(market, "en", "game.png"), "png");
            ShowMarket();
            Assert.Equal("png", File.ReadAllText(Saved("game.png")));
        }

        [Fact]
        public void OfflineTheShowcaseSaysThereIsNoInternet()
        {
            Start();
            // With the network off, the showcase shows the error window instead of loading.
            Game.Run("network off");
            ShowMarket();
            Assert.Equal(UnityUi.Localization.Localization.Get("MESSAGE_NO_INTERNET"), Text("ErrorWindow(Clone)/Message"));
            Assert.Null(Ui("MarketWindow(Clone)"));
        }
    }
}
