/*
 * Reads each banner's anchored x under MultOffers, where 0 is the banner in view and -300 the one
 * set aside, and checks after 31 seconds whether they swapped, which depends on the host's system
 * language.
 */
using UnityEngine;
using Xunit;

namespace Tests.Economy
{
    // The promo banners: the showcase banner and, on Russian systems, the cartoon banner in turns.
    public class BannerTests : EconomyTest
    {
        private static float X(string banner)
        {
            return GameObject.Find("MultOffers/" + banner).GetComponent<RectTransform>().anchoredPosition.x;
        }

        [Fact]
        public void OnRussianSystemsTheTwoBannersTakeTurns()
        {
            StandInHost.Language = SystemLanguage.Russian;
            Start();
            // Which banner opens in view is not fixed, so the test reads it from the x position
            // and then expects the other one to take its place.
            var shown = X("Market") == 0 ? "Market" : "Mult";
            var other = shown == "Market" ? "Mult" : "Market";
            Assert.Equal(-300, X(other));

            Game.Run("wait 31");
            Assert.Equal(-300, X(shown));
            Assert.Equal(0, X(other));
        }

        [Fact]
        public void ElsewhereOnlyTheShowcaseBannerShows()
        {
            Start();
            Assert.Equal(0, X("Market"));
            Game.Run("wait 31");
            Assert.Equal(0, X("Market"));
            Assert.Equal(-300, X("Mult"));
        }
    }
}
