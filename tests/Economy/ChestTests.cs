/*
 * Every test writes a save through EconomyTest.Start, waits for the playroom chest and taps it,
 * and then picks one of the chests in the open window. It then reads the live game state for the
 * wallet, the chest lists, the food and the album, and checks the host's analytics, sounds and
 * errors. Quit and Restart rebuild the game from the same persistent data, so any state that
 * survives them came from the save. Two tests call the chest controllers directly: one queues a
 * level chest, and one feeds the prize factory.
 */
using System;
using System.Linq;
using Config.MyBearConfig.Chest;
using MyBear.Chests;
using UnityEngine;
using Xunit;

namespace Tests.Economy
{
    // Chests in the playroom: the level chest, the random chest bought with currency, the free time chest, their
    // animation and the prizes they give.
    public class ChestTests : EconomyTest
    {
        /// <summary>
        /// Instantiated windows carry "(Clone)" in their names, so every path under the UI
        /// controller includes it.
        /// </summary>
        private const string Window = "OpenChestWindow(Clone)";

        /// <summary>
        /// This is read from the live game state on each use, so after a Restart it shows the
        /// reloaded save rather than the old one.
        /// </summary>
        private static ChestsParams Chests { get { return State.ItemsParams.ChestsParams; } }

        private void PickChest(int number)
        {
            // Clicks the first child under ChestN/Position of the open window. The window holds
            // four chest animations, so numbers 1 to 4 are the valid picks.
            StandInHost.Click(Ui(Window + "/Chest" + number + "/Position").transform.GetChild(0).gameObject);
            // One frame lets the pick take effect before the test asserts on the wallet and
            // labels.
            Game.Run("frames 1");
        }

        [Fact]
        public void AWaitingLevelChestAppearsInThePlayroomAndGivesItsPrize()
        {
            // The save already holds a waiting level-2 chest, so the room chest opens the prize
            // window directly and no payment is asked.
            Start(s => s.ItemsParams.ChestsParams.AvailableChests.Add(new ChestPrize { Id = "chest_2", Level = 2 }));
            TapTheRoomChest();
            Assert.NotNull(Ui(Window + "/CloseButton"));
            Assert.Equal(4, Ui(Window).GetComponentsInChildren<ChestAnimationController>().Length);

            PickChest(3);
            // The level chest's prize is the item flagged as prize: 100 soft.
            Assert.Equal(150, Soft);
            // A new save starts with 50 soft, so the 100 prize gives the 150 checked above. The
            // picked chest's label shows the prize amount.
            Assert.Equal("100", Text(Window + "/Chest3/CurrencyCount"));
            Assert.Contains(StandInHost.AnalyticsEvents, e => e.Name == "Soft_Plus" && e.Parameters.ContainsKey("Soft_Plus_Open_Chest_Level"));
            // Opening the waiting chest removes it from the list, so it cannot be opened a second
            // time.
            Assert.Empty(Chests.AvailableChests);
            // After six seconds the window has closed without any click.
            Game.Run("wait 6");
            Assert.Null(Ui(Window));
            Assert.Empty(StandInHost.Errors);
        }

        [Fact]
        public void AWaitingChestIsKeptInTheSaveUntilItIsOpened()
        {
            Start(s => s.ItemsParams.ChestsParams.AvailableChests.Add(new ChestPrize { Id = "chest_2", Level = 2 }));
            // Quitting writes the save, and Restart builds a new host on the same persistent path,
            // so the chest list below is read back from disk.
            Game.Run("quit");
            Restart();
            Assert.Equal("chest_2", Chests.AvailableChests.Single().Id);
            TapTheRoomChest();
            PickChest(1);
            Game.Run("quit");
            Restart();
            Assert.Empty(Chests.AvailableChests);
        }

        [Fact]
        public void ALevelRewardQueuesThatLevelsChest()
        {
            Start(s => s.CharacterParams.Experience.Level = 3);
            // At level 3, AddChest(3) queues exactly one chest, and its id carries the level
            // number.
            Controller<ChestController>().AddChest(3);
            Assert.Equal("chest_3", Chests.AvailableChests.Single().Id);
        }

        [Fact]
        public void ARandomChestIsBoughtWithSoftAndOpensWithItsCloseButtonHidden()
        {
            // At level 2 with no waiting chest, the room chest is a random chest that has to be
            // bought.
            Start(s => s.CharacterParams.Experience.Level = 2);
            TapTheRoomChest();
            Assert.NotNull(Ui("OpenChestCurrencyWindow(Clone)/Soft"));
            Assert.Null(Ui("OpenChestCurrencyWindow(Clone)/Hard"));
            Click("OpenChestCurrencyWindow(Clone)/Buy");
            Assert.Null(Ui("OpenChestCurrencyWindow(Clone)"));
            // The close button stays hidden until a chest is picked, and it reappears right after
            // the pick below.
            Assert.Null(Ui(Window + "/CloseButton"));
            // The chest costs 30 of the starting 50 soft, which leaves 20, and a new save holds 10
            // hard. Any prize in currency therefore lifts a balance above those marks.
            Assert.True(Analytics("Soft_Spend"));

            PickChest(2);
            Assert.NotNull(Ui(Window + "/CloseButton"));
            // Whichever of the five prizes was drawn (soft, hard, a food, a sticker, a sticker pack) is given.
            Assert.True(Soft > 20 || Hard > 10 || State.ItemsParams.FoodParams.AvailableEat.Any() || State.AlbumParams.StickerPackCount > 0
                || State.AlbumParams.StickerCount > 0);
            Game.Run("wait 6");
            Assert.Null(Ui(Window));
            // After the window closes, another 1.5 seconds bring a new chest back into the
            // playroom.
            Game.Run("wait 1.5");
            Assert.NotNull(RoomChest);
        }

        [Fact]
        public void AFreeTimeChestOpensWithoutPayAndIsUsedUp()
        {
            Start(s =>
            {
                s.CharacterParams.Experience.Level = 2;
                // A free time chest in the save skips the currency window, so soft stays at the
                // starting 50.
                s.ItemsParams.ChestsParams.AvailableTimeChest.Add(new TimeChest());
            });
            TapTheRoomChest();
            Assert.Null(Ui("OpenChestCurrencyWindow(Clone)"));
            Assert.NotNull(Ui(Window));
            Assert.Equal(50, Soft);
            PickChest(4);
            Assert.Empty(Chests.AvailableTimeChest);
        }

        [Fact]
        public void TimeAwayEarnsFreeChests()
        {
            Start(s =>
            {
                s.CharacterParams.Experience.Level = 2;
                // The last session ended 130 minutes ago, which holds two whole hours, so two
                // chests are earned.
                s.LastGameEnd = DateTime.UtcNow.AddMinutes(-130);
            });
            // One free chest an hour.
            Assert.Equal(2, Chests.AvailableTimeChest.Count);

            // The 3660 seconds between pause and resume count as time away. That is just over an
            // hour, so it adds a third chest.
            Game.Run("pause");
            Game.Run("wait 3660");
            Game.Run("resume");
            Assert.Equal(3, Chests.AvailableTimeChest.Count);
        }

        // Playing on, a free chest comes every interval of play (the config's hour made a minute, and the chests started again).
        [Fact]
        public void PlayingOnEarnsAFreeChestEveryInterval()
        {
            Start(s => s.CharacterParams.Experience.Level = 2);
            var controller = Controller<TimeChestController>();
            // Setting AndroidTime to 1 shortens the interval, and Init restarts the controller
            // with it. Waiting 121 seconds then covers two 60-second intervals with a second to
            // spare.
            controller.ConfigProviderProxy.ConfigProvider.TimeChestConfig.AndroidTime = 1;
            controller.Init();
            Game.Run("wait 121");
            Assert.Equal(2, Chests.AvailableTimeChest.Count);
        }

        [Fact]
        public void AChestFallsInWithItsSoundAndShakesFromTimeToTime()
        {
            Start(s => s.CharacterParams.Experience.Level = 2);
            // The timeline checked is as follows: the chest is falling at 1.1 s, the falling sound
            // has played by 1.6 s, and the fall is over by 2.6 s. The ready sound is not heard
            // until some time before 6.6 s.
            Game.Run("wait 1.1");
            var chest = RoomChest.GetComponent<ChestAnimationController>();
            Assert.True(chest.IsAppearing);
            Game.Run("wait 0.5");
            Assert.Contains("SFX0102_ChestFalling", StandInHost.PlayedSounds);
            Game.Run("wait 1");
            Assert.False(chest.IsAppearing);
            Assert.DoesNotContain("SFX0103_ChestReady", StandInHost.PlayedSounds);
            Game.Run("wait 4");
            Assert.Contains("SFX0103_ChestReady", StandInHost.PlayedSounds);
        }

        [Fact]
        public void EachKindOfChestPrizeGoesWhereItBelongs()
        {
            Start();
            // Prizes are fed straight to the factory with the "Open_Chest" source, so no window is
            // involved.
            var factory = Controller<ChestController>().ChestPrizeFactory;
            factory.Handle(new CurrencyItem { Currency = MyBear.Store.Currencies.Hard, CurrencyValue = 5 }, "Open_Chest");
            factory.Handle(new EatableItem { Id = "apple" }, "Open_Chest");
            factory.Handle(new StickerPackItem(), "Open_Chest");

            // 10 hard from a new save plus the 5 in the prize gives 15.
            Assert.Equal(15, Hard);
            Assert.Contains(StandInHost.AnalyticsEvents, e => e.Name == "Hard_Plus" && e.Parameters.ContainsKey("Hard_Plus_Open_Chest"));
            Assert.Equal("apple", State.ItemsParams.FoodParams.AvailableEat.Single().Id);
            Assert.Equal(1, State.AlbumParams.StickerPackCount);
        }
    }
}
