/*
 * Buys the bed that Bed describes through the game's UpgradeStore, lets game time run, and checks
 * the live state, the save read back by Game.Saved, and the analytics events the host recorded.
 */
using System;
using System.Linq;
using Config.MyBearConfig.Items.UpgardableItems;
using Config.MyBearConfig.UpgardableItems;
using MyBear.Enums;
using MyBear.Stat;
using MyBear.Store;
using UnityEngine;
using Xunit;

namespace Tests.Core
{
    // An upgrade bought for soft takes its time; then it is the player's, with its experience bonus, saved at once.
    public class TimeUpgradeTests : PlayerTest
    {
        /// <summary>
        /// Takes 10 s, costs 30 soft and gives a 5 experience bonus; its StatEvent name "Bed_2"
        /// appears in the analytics parameter checked below.
        /// </summary>
        private static UpgradeItem Bed()
        {
            return new UpgradeItem
            {
                Id = "bed_2", Category = Categories.Bed_Bedroom, EnviromentType = EnviromentEnum.Bedroom, Order = 2, Time = 10,
                ExperienceBuy = 5, LongPrice = new CurrencyPrice { Price = 30, Currency = Currencies.Soft }, StatEvent = new StatEvent("Bed_2")
            };
        }

        private static bool Unlocked(Host.GameHost game)
        {
            // True only when both the live state and the saved file hold the bed, so it also
            // proves the save happened at once.
            return Game.State.UpgradeParams.AvailableItemsContains("bed_2")
                && Game.Saved(game)["UpgradeParams"]["_availableItems"].Any(i => (string)i["Id"] == "bed_2");
        }

        [Fact]
        public void AnUpgradeBoughtForSoftIsReportedAndBecomesTheBearsWhenItsTimeIsUp()
        {
            var game = Game.AfterTutorial();
            var store = Game.Find<MyBear.GameController>("GameController").BaseStoreController.UpgradeStore;
            Assert.True(store.Buy(Bed(), Currencies.Soft, () => { }).Succed);
            // 50 starting soft less the 30 price.
            Assert.Equal(20, Game.State.Money.GetMoneyVal(Currencies.Soft));
            foreach (var service in new[] { "AppMetrica", "Flurry" })
                Assert.Contains(StandInHost.AnalyticsEvents, e => e.Service == service && e.Name == "Soft_Spend"
                    && (string)e.Parameters["Soft_Spend_Bed_2_Time"] == "1");

            game.Run("wait 9.9");
            Assert.False(Unlocked(game));
            game.Run("wait 0.2");
            // The 10 s upgrade is not done at 9.9 s and is by 10.1 s.
            Assert.True(Unlocked(game));
            Assert.Empty(Game.State.UpgradeParams.TimeUpgrades);
            Assert.Equal(5, Game.State.CharacterParams.Experience.Bonus);
            Assert.Empty(StandInHost.Errors);
        }

        [Fact]
        public void AnUpgradeStillRunningAtQuitFinishesAfterTheRestart()
        {
            var game = Game.AfterTutorial(s =>
            {
                var bed = Bed();
                // The end time is set before the quit, so only the restarted game's loading can
                // finish it.
                bed.UpgradeEndTime = UnbiasedTime.Instance.Now().AddSeconds(10);
                s.UpgradeParams.TimeUpgrades.Add(bed);
            });
            Assert.False(Unlocked(game));
            game.Run("wait 11");
            Assert.True(Unlocked(game));
            Assert.Empty(StandInHost.Errors);
        }

        // Finishing a running upgrade for hard gives it at once; its timer, still set, then gives nothing more.
        [Fact]
        public void AnUpgradeFinishedEarlyForHardIsNotGivenAgainWhenItsTimeComes()
        {
            // 10 hard added to a new game's 10 gives the 20 the fast finish costs, leaving 0.
            var game = Game.AfterTutorial(s => s.Money.AddMoney(Currencies.Hard, 10));
            var store = Game.Find<MyBear.GameController>("GameController").BaseStoreController.UpgradeStore;
            var bed = Bed();
            bed.TimeFastPricre = new CurrencyPrice { Price = 20, Currency = Currencies.Hard };
            store.Buy(bed, Currencies.Soft, () => { });
            // The extra true argument makes this buy finish the running upgrade early for hard.
            Assert.True(store.Buy(bed, Currencies.Hard, () => { }, true).Succed);
            Assert.True(Unlocked(game));
            Assert.Equal(0, Game.State.Money.GetMoneyVal(Currencies.Hard));

            game.Run("wait 11");
            Assert.Single(Game.State.UpgradeParams.GetAvailableItemsOfCategory(Categories.Bed_Bedroom));
            // After the timer's end there is still one bed and the bonus is still 5, not 10.
            Assert.Equal(5, Game.State.CharacterParams.Experience.Bonus);
            Assert.Empty(StandInHost.Errors);
        }
    }
}
