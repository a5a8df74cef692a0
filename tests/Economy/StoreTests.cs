/*
 * Writes a level-2 save with a chosen wallet through Wallet, so the playroom chest is the random
 * chest costing 30 soft. It buys that chest and follows the shortfall windows: first soft bought
 * with hard, then an offer of a hard pack. Two tests call the food store's and the upgrade store's
 * Buy directly and check their results and state changes.
 */
using Config.MyBearConfig.Items.UpgardableItems;
using Config.MyBearConfig.UpgardableItems;
using MyBear.Enums;
using MyBear.Store;
using UnityEngine;
using Xunit;

namespace Tests.Economy
{
    // The wallet, the windows that show it, and the stores' buys with their shortfall routes, driven through the random
    // chest of the playroom (a soft-currency buy) and the fast-usage potion.
    public class StoreTests : EconomyTest
    {
        private const string ChestBuy = "OpenChestCurrencyWindow(Clone)/Buy";

        private void StartAtLevel2(int soft, int hard)
        {
            Start(s =>
            {
                s.CharacterParams.Experience.Level = 2;
                Wallet(s, soft, hard);
            });
        }

        // The random chest appears in the playroom; the player taps it and presses its buy button.
        private void BuyTheRoomChest()
        {
            TapTheRoomChest();
            Click(ChestBuy);
        }

        [Fact]
        public void TheWalletPaysOnlyWhatItHoldsAndIsKeptInTheSave()
        {
            // 40 soft pays the 30-soft chest and leaves 10. After Restart those 10 are still
            // there, so the second buy falls short and opens the soft-for-hard window without
            // taking anything.
            StartAtLevel2(40, 0);
            BuyTheRoomChest();
            Assert.Equal(10, Soft);
            Assert.NotNull(Ui("OpenChestWindow(Clone)"));
            Game.Run("quit");

            Restart();
            Assert.Equal(10, Soft);
            BuyTheRoomChest();
            Assert.Equal(10, Soft);
            Assert.Null(Ui("OpenChestWindow(Clone)"));
            Assert.NotNull(Ui("BySoftForHard(Clone)"));
            Assert.Empty(StandInHost.Errors);
        }

        [Fact]
        public void StoreWindowsShowTheWalletAndFollowItsChanges()
        {
            // A new save's 10 hard plus 20 more gives the 30 shown. The potion then takes 20,
            // which leaves 10.
            Start(s => { s.CharacterParams.Fatigue.Value = 20; s.Money.AddMoney(Currencies.Hard, 20); });
            Click("MainInterface(Clone)/StoreButton");
            Assert.Equal("50", Text("HardStore(Clone)/Currency(Clone)/Soft"));
            Assert.Equal("30", Text("HardStore(Clone)/Currency(Clone)/Hard"));

            // The energy potion offered below the store is bought for 20 hard.
            Click("FastUsageButton(Clone)/Button");
            Assert.Equal("50", Text("HardStore(Clone)/Currency(Clone)/Soft"));
            Assert.Equal("10", Text("HardStore(Clone)/Currency(Clone)/Hard"));
        }

        [Fact]
        public void AFoodBoughtWithEnoughMoneyRunsTheBuyersSuccessCallback()
        {
            Start();
            var store = Controller<MyBear.Upgrades.EnviromentUpgradeController>().BaseStoreController.FoodStore;
            // The first eatable in the config is the apple, as the food check below confirms.
            var apple = Controller<MyBear.UI.ConfigProviderProxy>().ConfigProvider.EatablesConfig.Eatables[0];
            var succeeded = false;

            // The apple costs 10 soft, which takes the balance from 50 to 40. The success callback
            // runs during Buy, before it returns.
            Assert.True(store.Buy(apple, null, () => succeeded = true).Succed);
            Assert.True(succeeded);
            Assert.Equal(40, Soft);
            Assert.Equal("apple", Assert.Single(State.ItemsParams.FoodParams.AvailableEat).Id);
        }

        [Fact]
        public void ASoftShortfallIsPaidInHardAndTheBuyGoesOn()
        {
            StartAtLevel2(10, 50);
            BuyTheRoomChest();
            // 30 soft at 10 soft for one hard.
            Assert.Equal("3", Text("BySoftForHard(Clone)/needHard"));

            // The whole 30-soft price is bought for 3 hard and spent on the chest. Hard goes from
            // 50 to 47, and soft is 10 + 30 - 30 = 10.
            Click("BySoftForHard(Clone)/BuyHard");
            Assert.Null(Ui("BySoftForHard(Clone)"));
            Assert.Equal(10, Soft);
            Assert.Equal(47, Hard);
            Assert.NotNull(Ui("OpenChestWindow(Clone)"));
            Assert.True(Analytics("Hard_to_Soft"));
        }

        [Fact]
        public void AHardShortfallOffersTheSmallestPackThatCoversItAndACancelledBuyGrantsNothing()
        {
            StartAtLevel2(10, 0);
            BuyTheRoomChest();
            // With 0 hard, the 3 hard needed cannot be paid, so a hard pack offer opens instead.
            Click("BySoftForHard(Clone)/BuyHard");
            // The 3 hard missing are covered first by the pack of 30 kept out of the store.
            Assert.Equal("30", Text("HardNotEnoughOffer(Clone)/Count"));

            Click("HardNotEnoughOffer(Clone)");
            Assert.NotNull(Ui("ParentalRoot/SystemFader(Clone)"));
            CloseParentalGate();
            Assert.Null(Ui("ParentalRoot/SystemFader(Clone)"));
            Assert.NotNull(Ui("HardNotEnoughOffer(Clone)"));
            Assert.Null(Ui("ErrorWindow(Clone)"));
            Assert.Equal(0, Hard);
            Assert.Null(Ui("OpenChestWindow(Clone)"));
            Assert.Empty(StandInHost.Errors);
        }

        [Fact]
        public void OnlyOneHardOfferIsOpenUntilItIsClosed()
        {
            StartAtLevel2(10, 0);
            BuyTheRoomChest();
            Click("BySoftForHard(Clone)/BuyHard");
            // Repeating the shortfall while the offer is open does not open a second offer view.
            Click(ChestBuy);
            Click("BySoftForHard(Clone)/BuyHard");
            Assert.Single(Controllers<MyBear.UI.View.Store.OfferView>());

            // Once closed, and after two frames, the offer is gone, and a new shortfall opens it
            // again.
            Click("HardNotEnoughOffer(Clone)/CloseButton");
            Game.Run("frames 2");
            Assert.Null(Ui("HardNotEnoughOffer(Clone)"));
            Click(ChestBuy);
            Click("BySoftForHard(Clone)/BuyHard");
            Assert.NotNull(Ui("HardNotEnoughOffer(Clone)"));
        }

        private static UpgradeItem Upgrade(string id)
        {
            // The fast price is 4 hard and the long price is 20 soft. Both give 5 experience.
            return new UpgradeItem
            {
                Id = id, Category = Categories.Bed_Bedroom, EnviromentType = EnviromentEnum.Bedroom, ExperienceBuy = 5, Time = 60,
                FastPrice = new CurrencyPrice { Price = 4, Currency = Currencies.Hard },
                LongPrice = new CurrencyPrice { Price = 20, Currency = Currencies.Soft },
                StatEvent = new MyBear.Stat.StatEvent("bed")
            };
        }

        // The room-upgrade windows buy through the upgrade store: hard makes the item available at once, soft starts its
        // timed upgrade.
        [Fact]
        public void AnUpgradeBoughtWithHardIsReadyAtOnceAndWithSoftStartsItsTimer()
        {
            Start();
            var store = Controller<MyBear.GameController>().BaseStoreController.UpgradeStore;

            // Paying 4 hard takes the balance from 10 to 6. The item is available at once, the
            // experience bonus rises by 5, and the result asks for the current window to be
            // hidden.
            var result = store.Buy(Upgrade("bed_2"), Currencies.Hard, () => { });
            Assert.True(result.Succed && result.HideCurrentWindow);
            Assert.Equal(6, Hard);
            Assert.True(State.UpgradeParams.AvailableItemsContains("bed_2"));
            Assert.Equal(5, State.CharacterParams.Experience.Bonus);

            // Paying 20 soft takes the balance from 50 to 30. The item is not available yet and
            // waits in the timed upgrades instead.
            Assert.True(store.Buy(Upgrade("bed_3"), Currencies.Soft, () => { }).Succed);
            Assert.Equal(30, Soft);
            Assert.False(State.UpgradeParams.AvailableItemsContains("bed_3"));
            Assert.Contains(State.UpgradeParams.TimeUpgrades, i => i.Id == "bed_3");
        }
    }
}
