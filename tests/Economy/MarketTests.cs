using System.IO;
using System.Linq;
using DRARITEC.Market;
using UnityEngine;
using Xunit;

namespace Tests.Economy
{
    // The cross-promo showcase: its file set comes from a local folder standing in for the CDN.
    public class MarketTests : EconomyTest
    {
        private readonly string _cdn = Path.Combine(Path.GetTempPath(), "mybear-tests", System.Environment.ProcessId.ToString(), "cdn");

        private string Market { get { return Path.Combine(_cdn, Application.bundleIdentifier, "Market"); } }

        private void StartWithCdn()
        {
            Directory.CreateDirectory(Path.Combine(Market, "en"));
            File.WriteAllText(Path.Combine(Market, "android_files.json"), "{ \"index.html\": 1, \"logo.png\": 2 }");
            File.WriteAllText(Path.Combine(Market, "index.html"), "<p class=\"ru\">games</p>");
            File.WriteAllText(Path.Combine(Market, "en", "logo.png"), "png");
            Start();
            typeof(LoadingMarket).GetField("_root", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .SetValue(Controller<LoadingMarket>(), "file://" + _cdn);
        }

        // The showcase minigame's button.
        private void ShowMarket()
        {
            Game.Run("call MarketControllerProvider MarketController.ShowMarket");
            Game.Run("frames 10");
        }

        private string Saved(string file) { return Path.Combine(StandInHost.PersistentDataPath, "Market", "en", file); }

        [Fact]
        public void TheShowcaseDownloadsItsFilesShowsThePageAndOpensTheChosenGame()
        {
            StartWithCdn();
            ShowMarket();

            Assert.Equal("<p class=\"en\">games</p>", File.ReadAllText(Saved("index.html")));
            Assert.Equal("png", File.ReadAllText(Saved("logo.png")));
            var page = Object.FindObjectsOfType<UniWebView>().Single();
            Assert.Equal("file://" + Saved("index.html"), page.url);
            Assert.NotNull(Ui("MarketWindow(Clone)"));

            Assert.Equal(1, StandInHost.SendWebViewMessage("com.studio.other"));
            Game.Run("wait 0.2");
            Assert.Contains("market://details?id=com.studio.other", StandInHost.OpenedUrls);
            Assert.Null(Ui("MarketWindow(Clone)"));
            Assert.Empty(StandInHost.Errors);
        }

        [Fact]
        public void ClosingThePageClosesTheShowcase()
        {
            StartWithCdn();
            ShowMarket();
            StandInHost.SendWebViewMessage("close");
            Game.Run("frames 2");
            Assert.Null(Ui("MarketWindow(Clone)"));
            Assert.Empty(Object.FindObjectsOfType<UniWebView>());
            Assert.Empty(StandInHost.OpenedUrls);
        }

        [Fact]
        public void FilesWhoseVersionDidNotRiseAreNotFetchedAgain()
        {
            StartWithCdn();
            ShowMarket();
            StandInHost.SendWebViewMessage("close");
            File.WriteAllText(Path.Combine(Market, "android_files.json"), "{ \"index.html\": 2, \"logo.png\": 2 }");
            File.WriteAllText(Path.Combine(Market, "index.html"), "<p>new</p>");
            File.Delete(Path.Combine(Market, "en", "logo.png"));

            ShowMarket();
            Assert.Equal("<p>new</p>", File.ReadAllText(Saved("index.html")));
            Assert.Equal("png", File.ReadAllText(Saved("logo.png")));
            Assert.NotNull(Ui("MarketWindow(Clone)"));
            Assert.Empty(StandInHost.Errors);
        }

        [Fact]
        public void OfflineTheShowcaseSaysThereIsNoInternet()
        {
            Start();
            StandInHost.Reachability = NetworkReachability.NotReachable;
            ShowMarket();
            Assert.Equal(UnityUi.Localization.Localization.Get("MESSAGE_NO_INTERNET"), Text("ErrorWindow(Clone)/Message"));
            Assert.Null(Ui("MarketWindow(Clone)"));
        }
    }
}
