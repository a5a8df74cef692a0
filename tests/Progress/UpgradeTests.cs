/*
 * Drives the playroom's upgrade window and its side panels, checking the room's slots, the
 * player's money and the saved upgrade state after each step. Decorations are bought outright for
 * soft money. Grades go through the improve panel: for hard money they apply at once with a short
 * effect, and for soft money they start a timer that can later be finished for hard. The money
 * asserts imply a start of 50 soft and 10 hard. InSlot reads what a slot holds now, and
 * OpenCategory opens the window from the room's button.
 */
using System.Linq;
using Config.MyBearConfig.Items.UpgardableItems;
using Host;
using MyBear.Enums;
using MyBear.Store;
using MyBear.Upgrades;
using UnityEngine;
using Xunit;

namespace Tests.Progress
{
    // Room upgrades in the playroom: its slots, the upgrade window opened from the room, buying decorations and grades.
    public class UpgradeTests : ProgressTest
    {
        /// <summary>
        /// Ends in a slash so child names can be appended directly.
        /// </summary>
        private const string Window = Ui + "PlayRoomUpgradeUi(Clone)/";

        // The item placed in a slot of the playroom (the one left once the frame's destroyed objects are gone).
        private static string InSlot(string slot)
        {
            // Single throws when the slot holds zero or several clones, so a read made while an
            // old item is still present fails the test.
            return GameHost.Find("Playroom/" + slot).transform.Cast<Transform>().Select(t => t.name).Single(n => n.EndsWith("(Clone)"));
        }

        private void OpenCategory(string category)
        {
            // The room's upgrade button opens the window. The category is the tab object clicked
            // inside it, such as Window, Computer or Rug.
            Game.Run("click Playroom/UpgradeButton");
            Game.Run("click " + Window + category);
        }

        [Fact]
        public void TheRoomShowsItsSavedAndDefaultFurniture()
        {
            // Only the playroom's window slot is set in the save; the computer, floor and floor
            // edge come from the defaults.
            Start(s => s.UpgradeParams.UpgradeState.First(e => e.Enviroment == EnviromentEnum.Playroom).CategoryParams
                .First(c => c.Category == Categories.Window_Playroom).EnvironmentItem = new CustomizationItem { Id = "window_blue" });

            Assert.Equal("window_blue(Clone)", InSlot("Window"));
            Assert.Equal("computer_1(Clone)", InSlot("Computer"));
            Assert.Equal("floor_wood(Clone)", InSlot("Floor"));
            Assert.Equal("floor_wood_edge(Clone)", InSlot("FloorEdge"));

            // A trip into the wardrobe and back must rebuild the room with the same saved window
            // and floor edge.
            Game.Run("click " + Ui + "MainInterface(Clone)/Wardrobe");
            Game.Run("click " + Ui + "CustomizationWindow(Clone)/buttonClose");
            Game.Run("frames 1");
            Assert.Equal("window_blue(Clone)", InSlot("Window"));
            Assert.Equal("floor_wood_edge(Clone)", InSlot("FloorEdge"));
            Assert.Empty(StandInHost.Errors);
        }

        [Fact]
        public void BrowsingTheWindowPreviewsItemsInTheRoomAndClosingPutsBackTheChosenOne()
        {
            Start(s => s.UpgradeParams.AddNewItem("window_blue"));
            OpenCategory("Window");
            Assert.Equal("White window", TextAt(Window + "DescriptionText"));
            // The character named Kesha is hidden while the window is open and shown again on
            // close.
            Assert.False(Any("Kesha").activeSelf);

            // Next previews the blue window in its slot at price 20. Viewing it also removes it
            // from the new items.
            Game.Run("click " + Window + "buttonNext");
            Assert.Equal("Blue window", TextAt(Window + "DescriptionText"));
            Assert.Equal("window_blue(Clone)", InSlot("Window"));
            Assert.Equal("20", TextAt(Window + "Buy/Price"));
            Assert.False(State.UpgradeParams.NewItemContains("window_blue"));

            // The blue window was not bought, so closing restores the white window.
            Game.Run("click " + Window + "buttonClose");
            Assert.Equal("window_white(Clone)", InSlot("Window"));
            Assert.True(Any("Kesha").activeSelf);
            Assert.Empty(StandInHost.Errors);
        }

        [Fact]
        public void TheWindowStartsOnTheDefaultItemOfItsOwnRoom()
        {
            Start();
            // A kitchen item marked available on start is put first in the list. The window must
            // still open on the playroom's white window rather than on this item.
            Find<MyBear.UI.ConfigProviderProxy>("ConfigProvider").ConfigProvider.UpgradableItemsConfig.CustomizationItems.Insert(0,
                new CustomizationItem { Id = "window_other", Category = Categories.Window_Playroom, EnviromentType = EnviromentEnum.Kitchen, AvailableOnStart = true });
            OpenCategory("Window");
            Assert.Equal("White window", TextAt(Window + "DescriptionText"));
            Assert.Empty(StandInHost.Errors);
        }

        [Fact]
        public void BuyingADecorationPaysItsPricePlacesItAndAddsItsBonus()
        {
            Start();
            OpenCategory("Window");
            Game.Run("click " + Window + "buttonNext");
            // 50 - 20 leaves 30 soft. The bought window becomes available, adds 2 to the XP bonus
            // and is switched on with the toggle.
            Game.Run("click " + Window + "Buy");

            Assert.Equal(30, Provider.Money.GetMoneyVal(Currencies.Soft));
            Assert.True(State.UpgradeParams.AvailableItemsContains("window_blue"));
            Assert.Equal(2, Provider.Experience.Bonus);
            Assert.True(Find<UnityEngine.UI.Toggle>(Window + "OnOf").isOn);
            Game.Run("click " + Window + "buttonClose");
            Assert.Equal("window_blue(Clone)", InSlot("Window"));
            Assert.Empty(StandInHost.Errors);
        }
    
        [Fact]
        public void AGradeBoughtForHardPlaysTheUpgradeEffectAndStaysAfterARestart()
        {
            Start();
            OpenCategory("Computer");
            Game.Run("click " + Window + "buttonNext");
            // The improve panel offers the grade for 5 hard, 30 soft or 10 seconds.
            Game.Run("click " + Window + "buttonUpgrade");
            Assert.Equal("5", TextAt(Ui + "ImprovePanel(Clone)/Hard"));
            Assert.Equal("30", TextAt(Ui + "ImprovePanel(Clone)/Soft"));
            Assert.Equal("10 sec", TextAt(Ui + "ImprovePanel(Clone)/Time"));
            // Paying hard leaves 10 - 5 = 5 and makes the grade owned at once. The effect plays on
            // the old computer and ends within 2.1 s, when computer_2 takes its place.
            Game.Run("click " + Ui + "ImprovePanel(Clone)/HardBuy");

            Assert.Equal(5, Provider.Money.GetMoneyVal(Currencies.Hard));
            Assert.True(State.UpgradeParams.AvailableItemsContains("computer_2"));
            Assert.Contains("SFX0100_UpgradeAction", StandInHost.PlayedSounds);
            Assert.True(Any("NewGradeEffectHandler").GetComponent<NewGradeEffectHandler>().GradeInProcess);
            Assert.True(GameHost.Find("NewGradeEffectHandler/UpgradeFader/Fader").activeSelf);
            Assert.True(Any("computer_1(Clone)").transform.Find("Effect/Start").gameObject.activeSelf);
            Game.Run("wait 2.1");
            Assert.False(Any("NewGradeEffectHandler").GetComponent<NewGradeEffectHandler>().GradeInProcess);
            Assert.Equal("computer_2(Clone)", InSlot("Computer"));
            Assert.True(GameHost.Find("Playroom/Computer/computer_2(Clone)/Effect/End").activeSelf);
            Assert.NotNull(GameObject.Find(Window));
            // The second host reads the same data path, so the grade must come back from the save
            // as the only available computer item.
            Game.Run("quit");

            Game = new GameHost(StandInHost.PersistentDataPath).PastSplash();
            Game.Run("frames 60");
            Assert.Equal("computer_2(Clone)", InSlot("Computer"));
            Assert.IsType<UpgradeItem>(State.UpgradeParams.GetAvailableItemsOfCategory(Categories.Computer_Playroom).Single());
            Assert.Empty(StandInHost.Errors);
        }

        [Fact]
        public void AGradeBoughtForSoftTakesItsTimeAndThenPopsUpInTheRoom()
        {
            Start();
            OpenCategory("Computer");
            Game.Run("click " + Window + "buttonNext");
            Game.Run("click " + Window + "buttonUpgrade");
            // Paying soft leaves 50 - 30 = 20 and starts a timer for computer_2. The window marks
            // the category and offers to finish it for 3 hard, while the room keeps computer_1.
            Game.Run("click " + Ui + "ImprovePanel(Clone)/SoftBuy");

            Assert.Equal(20, Provider.Money.GetMoneyVal(Currencies.Soft));
            Assert.Equal("computer_2", State.UpgradeParams.TimeUpgrades.Single().Id);
            Assert.True(GameHost.Find(Window + "Computer/Time").activeSelf);
            Assert.True(Find<UnityEngine.UI.Button>(Window + "TimeGrade").interactable);
            Assert.Equal("3", TextAt(Window + "TimeGrade/Text"));
            Game.Run("click " + Window + "buttonClose");
            Assert.Equal("computer_1(Clone)", InSlot("Computer"));

            // After the 10 seconds the grade is owned and the window opens by itself on it. 2.1 s
            // later the window has closed and the room shows computer_2.
            Game.Run("wait 10");
            Assert.True(State.UpgradeParams.AvailableItemsContains("computer_2"));
            Assert.Empty(State.UpgradeParams.TimeUpgrades);
            Assert.Equal("New computer", UiObject("PlayRoomUpgradeUi(Clone)/DescriptionText").GetComponent<UnityEngine.UI.Text>().text);
            Game.Run("wait 2.1");
            Assert.Null(UiObject("PlayRoomUpgradeUi(Clone)"));
            Assert.Equal("computer_2(Clone)", InSlot("Computer"));
            Assert.Empty(StandInHost.Errors);
        }

        [Fact]
        public void ARunningGradeCanBeFinishedForHardAndBlocksASecondTimedGrade()
        {
            Start();
            OpenCategory("Computer");
            Game.Run("click " + Window + "buttonNext");
            Game.Run("click " + Window + "buttonUpgrade");
            Game.Run("click " + Ui + "ImprovePanel(Clone)/SoftBuy");
            // A second soft grade, on the rug, is refused while the computer timer runs. The panel
            // names the running grade and soft stays at 20.
            Game.Run("click " + Window + "Rug");
            Game.Run("click " + Window + "buttonNext");
            Game.Run("click " + Window + "buttonUpgrade");
            Game.Run("click " + Ui + "ImprovePanel(Clone)/SoftBuy");
            Assert.Equal("New computer", TextAt(Ui + "HaveGradeYet(Clone)/Text"));
            Assert.Equal(20, Provider.Money.GetMoneyVal(Currencies.Soft));
            Game.Run("click " + Ui + "HaveGradeYet(Clone)/buttonClose");
            Game.Run("click " + Ui + "ImprovePanel(Clone)/buttonClose");

            Game.Run("click " + Window + "Computer");
            // Finishing the running grade costs 3 hard (10 - 3 = 7) and makes computer_2 owned at
            // once.
            Game.Run("click " + Window + "TimeGrade");
            Assert.Equal(7, Provider.Money.GetMoneyVal(Currencies.Hard));
            Assert.Empty(State.UpgradeParams.TimeUpgrades);
            Assert.True(State.UpgradeParams.AvailableItemsContains("computer_2"));
            // The window follows at once: no timer mark on the category, no price on the finish button.
            Assert.False(UiObject("PlayRoomUpgradeUi(Clone)/Computer/Time").activeSelf);
            Assert.Equal("", UiObject("PlayRoomUpgradeUi(Clone)/TimeGrade/Text").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Empty(StandInHost.Errors);
        }

        [Fact]
        public void AnItemAboveThePlayersLevelIsLockedAndCanBeBoughtWithTheSkippedLevels()
        {
            // The extra 10 hard makes 20, exactly the lock price, so the purchase leaves 0.
            Start(s => s.Money.AddMoney(Currencies.Hard, 10));
            OpenCategory("Window");
            Game.Run("click " + Window + "buttonNext");
            Game.Run("click " + Window + "buttonNext");
            Assert.Equal("Gold window", TextAt(Window + "DescriptionText"));
            // Two Nexts reach the gold window, locked at level 3.
            Assert.Equal("3", TextAt(Window + "Lock/Text"));

            Game.Run("click " + Window + "Lock");
            Assert.Equal("3", TextAt(Ui + "LevelBlock(Clone)/Level"));
            Assert.Equal("20", TextAt(Ui + "LevelBlock(Clone)/Price"));
            Game.Run("click " + Ui + "LevelBlock(Clone)/button");

            Assert.Equal(0, Provider.Money.GetMoneyVal(Currencies.Hard));
            Assert.True(State.UpgradeParams.AvailableItemsContains("window_gold"));
            Assert.Empty(StandInHost.Errors);
        }

        [Fact]
        public void AnAlbumRewardDecorationIsLockedAndItsLockLeadsToTheAlbum()
        {
            Start();
            OpenCategory("Window");
            // Three Nexts reach the star window, which shows the album lock icon instead of a
            // level lock.
            for (var i = 0; i < 3; i++) Game.Run("click " + Window + "buttonNext");
            Assert.Equal("Star window", TextAt(Window + "DescriptionText"));
            Assert.NotNull(GameObject.Find(Window + "albumLockIcon"));
            Assert.Null(GameObject.Find(Window + "Lock/Text"));

            // Buy does not charge for this item, so soft stays at 50. It opens the album slots
            // panel instead, whose button closes the window and opens the album on page 2 of 2.
            Game.Run("click " + Window + "Buy");
            Assert.Equal(50, Provider.Money.GetMoneyVal(Currencies.Soft));
            Game.Run("click " + Ui + "AlbumBlockSlots(Clone)/buttonOpenAlbum");
            Assert.Null(GameObject.Find(Window));
            Assert.Equal("2/2", TextAt(Ui + "AlbumView(Clone)/textPageIndex"));
            Assert.Empty(StandInHost.Errors);
        }

        [Fact]
        public void AGradeFinishedWhileThePlayerIsElsewherePopsUpOnComingBack()
        {
            Start();
            OpenCategory("Computer");
            Game.Run("click " + Window + "buttonNext");
            Game.Run("click " + Window + "buttonUpgrade");
            Game.Run("click " + Ui + "ImprovePanel(Clone)/SoftBuy");
            Game.Run("click " + Window + "buttonClose");
            Game.Run("click " + Ui + "MainInterface(Clone)/Wardrobe");
            // The 11 seconds pass in the wardrobe, so the grade is owned but its window is held
            // back until the wardrobe closes.
            Game.Run("wait 11");
            Assert.True(State.UpgradeParams.AvailableItemsContains("computer_2"));
            Assert.Null(UiObject("PlayRoomUpgradeUi(Clone)"));

            Game.Run("click " + Ui + "CustomizationWindow(Clone)/buttonClose");
            Assert.Equal("New computer", UiObject("PlayRoomUpgradeUi(Clone)/DescriptionText").GetComponent<UnityEngine.UI.Text>().text);
            Game.Run("wait 2.1");
            Assert.Equal("computer_2(Clone)", InSlot("Computer"));
            // Here only errors that mention an exception fail the test, unlike the other tests,
            // which require no errors at all.
            Assert.DoesNotContain(StandInHost.Errors, e => e.Contains("Exception"));
        }

        [Fact]
        public void GradesShowOnlyUpToOneAboveTheOwnedGradeAndALockedOneSellsForItsHardPrice()
        {
            Start();
            OpenCategory("Computer");
            Game.Run("click " + Window + "buttonNext");
            Assert.Equal("New computer", TextAt(Window + "DescriptionText"));
            Game.Run("click " + Window + "buttonNext");
            // With computer_1 in the room, a second Next comes back to Old computer instead of
            // showing a higher grade.
            Assert.Equal("Old computer", TextAt(Window + "DescriptionText"));
            Game.Run("click " + Window + "buttonPrevious");
            Assert.Equal("New computer", TextAt(Window + "DescriptionText"));

            Game.Run("click " + Window + "buttonUpgrade");
            Game.Run("click " + Ui + "ImprovePanel(Clone)/HardBuy");
            Game.Run("wait 2.1");
            // Once computer_2 is owned, the grade above it appears, locked at level 2.
            Game.Run("click " + Window + "buttonNext");
            Assert.Equal("Super computer", TextAt(Window + "DescriptionText"));
            Assert.Equal("2", TextAt(Window + "Lock/Text"));
            // Its lock sells it for its hard price (8) and the skipped level's hard value (5).
            Game.Run("click " + Window + "Lock");
            Assert.Equal("13", TextAt(Ui + "LevelBlock(Clone)/Price"));
        }
    }
}
