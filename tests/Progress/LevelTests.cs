/*
 * Earns XP through the same reward path the game uses and checks the level, the leftover XP, the
 * HUD, and the reward paid for each level. It also checks the map and level window that present
 * the new level. The asserted numbers fit a first threshold of 25 XP: 30 XP leaves level 2 with 5,
 * and 25 XP is exactly one level up. Rewards land only after the level-up sequence has run, so
 * most tests let game time pass with "wait" before checking.
 */
using Host;
using MyBear;
using MyBear.Store;
using UnityEngine;
using Xunit;

namespace Tests.Progress
{
    // Levels: XP fills the bar, the level goes up, its reward is paid and presented on the map and the level window.
    public class LevelTests : ProgressTest
    {
        /// <summary>
        /// Looked up by name on every access, so it reads the controller of whichever game the last
        /// Start launched.
        /// </summary>
        private static LevelController Levels { get { return GameObject.Find("LevelController").GetComponent<LevelController>(); } }

        [Fact]
        public void EarnedXpRaisesTheLevelOnTheHud()
        {
            Start();
            // 30 XP crosses the 25-XP threshold once, giving level 2 with 5 left over.
            EarnXp(30);
            Game.Run("wait 3");

            Assert.Equal(2, Provider.Experience.Level);
            Assert.Equal(5, Provider.Experience.Value);
            Assert.Equal("2", UiObject("MainInterface(Clone)/Level/Text").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Contains(StandInHost.AnalyticsEvents, e => e.Name == "Level" && e.Parameters.ContainsKey("Level_2"));
            Assert.Empty(StandInHost.Errors);
        }

        [Fact]
        public void XpOverSeveralThresholdsChainsLevelUpsAndALevelWithoutXpTakesTheLowerOne()
        {
            Start();
            // Of the 60 XP, 25 takes level 1 to 2 and 25 more takes 2 to 3, leaving 10. The next
            // threshold is then 100.
            EarnXp(60);

            Assert.Equal(3, Provider.Experience.Level);
            Assert.Equal(10, Provider.Experience.Value);
            Assert.Equal(100, Levels.ToNextLevel);
        }

        [Fact]
        public void TheXpBonusMultipliesEarnedXpButNotTheThresholdTakenAtALevelUp()
        {
            Start(s => s.CharacterParams.Experience.Bonus = 100);
            // With the bonus set to 100, the 15 earned XP count as 30. The 25 taken at the level
            // up is not multiplied, leaving 5.
            EarnXp(15);

            Assert.Equal(2, Provider.Experience.Level);
            Assert.Equal(5, Provider.Experience.Value);
        }

        [Fact]
        public void AtTheLastLevelXpStopsCounting()
        {
            // Starting at level 4, 160 XP reaches level 5. There the value stays 0, and the 40
            // earned after it is dropped.
            Start(s => s.CharacterParams.Experience.Level = 4);
            EarnXp(160);
            EarnXp(40);

            Assert.Equal(5, Provider.Experience.Level);
            Assert.Equal(0, Provider.Experience.Value);
            Assert.True(Provider.Experience.IsLastLevel);
            Assert.Equal(0, Levels.ToNextLevel);
        }

        [Fact]
        public void TheLevelRewardIsPaidWhenTheBarReachesTheNewLevel()
        {
            Start();
            EarnXp(25);
            // Right after the level up the soft money is still the starting 50. The reward of 50
            // lands only once game time passes.
            Assert.Equal(50, Provider.Money.GetMoneyVal(Currencies.Soft));
            Game.Run("wait 3");

            Assert.Equal(100, Provider.Money.GetMoneyVal(Currencies.Soft));
            Assert.Equal(1, State.AlbumParams.StickerPackCount);
            Assert.True(Provider.ClothesParams.NewItemsContains("cap_red"));
            Assert.True(State.UpgradeParams.NewItemContains("computer_3"));
            Assert.False(State.UpgradeParams.NewItemContains("computer_2"));
        }

        [Fact]
        public void ARewardStillQueuedAtTheLastQuitIsPaidAfterTheNextStart()
        {
            Start(s =>
            {
                s.CharacterParams.Experience.Level = 2;
                // Queues a level-2 reward in the save, so the game must pay it on start: 50 + 50
                // soft, with the queue emptied.
                s.CharacterParams.Experience.RewardAdd(2);
            });
            Game.Run("wait 2");

            Assert.Equal(100, Provider.Money.GetMoneyVal(Currencies.Soft));
            Assert.Equal(0, Provider.Experience.RewardCount);
        }

        [Fact]
        public void ANewLevelShowsTheMapThenItsRewardWindow()
        {
            Start();
            EarnXp(25);
            // At 1.5 s the map is up. By 4 s it has given way to the level window showing the 50
            // soft reward.
            Game.Run("wait 1.5");
            Assert.NotNull(GameObject.Find(Ui + "Map(Clone)"));

            Game.Run("wait 2.5");
            Assert.Null(GameObject.Find(Ui + "Map(Clone)"));
            Assert.Equal("2", TextAt(Ui + "GetLevelWindow(Clone)/textLevel"));
            Assert.Equal("50", TextAt(Ui + "GetLevelWindow(Clone)/moneyText"));
            Assert.NotNull(GameObject.Find(Ui + "GetLevelWindow(Clone)/Root/LevelRewardItem(Clone)"));
            Assert.Empty(StandInHost.Errors);
        }

        [Fact]
        public void AMapLevelButtonShowsThatLevelsRewards()
        {
            Start();
            Game.Run("click " + Ui + "MainInterface(Clone)/Level");
            // Opening a level from the map shows the same window with the fader on, here level 3
            // with 75 soft.
            Game.Run("click " + Ui + "Map(Clone)/L3");

            Assert.Equal("3", TextAt(Ui + "GetLevelWindow(Clone)/textLevel"));
            Assert.Equal("75", TextAt(Ui + "GetLevelWindow(Clone)/moneyText"));
            Assert.True(GameHost.Find(Ui + "GetLevelWindow(Clone)/fader").activeSelf);
            Game.Run("click " + Ui + "GetLevelWindow(Clone)/buttonClose");
            Assert.Null(GameObject.Find(Ui + "GetLevelWindow(Clone)"));
            Assert.Empty(StandInHost.Errors);
        }

        [Fact]
        public void ALevelThatAgesTheBearPlaysTheGrowUpBeforeTheMap()
        {
            Start(s => s.CharacterParams.Experience.Level = 3);
            // From level 3, 100 XP makes the bear age 2, and the Grow state plays first. The map
            // appears only once the room has left that state.
            EarnXp(100);
            Game.Run("wait 3");
            var rooms = GameObject.Find("EnvironmentStateController").GetComponent<EnvironmentStateController>();
            Assert.Equal(MyBear.Enums.EnviromentEnum.Grow, rooms.CurrentState);
            Assert.Equal(2, Provider.Experience.Age);
            Assert.Null(GameObject.Find(Ui + "Map(Clone)"));

            Game.Run("wait 10");
            Assert.NotEqual(MyBear.Enums.EnviromentEnum.Grow, rooms.CurrentState);
            Assert.NotNull(GameObject.Find(Ui + "Map(Clone)"));
        }
    }
}
