/*
 * Four tests start from a game whose tutorial has been skipped and read the current room through
 * Room. They check that the map hides the HUD and empties the room until Escape restores both.
 * They also check that Escape with nothing open requests quit, that the kitchen table window
 * closes when the player leaves the kitchen, and that the bonus window raises UiController's three
 * blocking flags until it closes.
 */
using Host;
using MyBear;
using MyBear.Enums;
using UnityEngine;
using Xunit;

namespace Tests.Ui
{
    // Windows shown through UiController: the Esc stack, the windows hidden under a window and the room emptied behind it.
    public class WindowTests : PlayerTest
    {
        private static EnviromentEnum Room
        {
            // Read afresh on each access, so values taken before and after a click differ.
            get { return UiGame.Find<EnvironmentStateController>("EnvironmentStateController").CurrentState; }
        }

        [Fact]
        public void TheLevelBarOpensTheMapOverAnEmptyRoomAndEscClosesItBackToTheRoom()
        {
            var game = UiGame.Skipped();
            game.Run("click " + UiGame.Hud + "Level");

            Assert.NotNull(GameObject.Find("UiController/Map(Clone)"));
            Assert.Null(GameObject.Find("UiController/MainInterface(Clone)"));
            Assert.Equal(EnviromentEnum.Empty, Room);
            game.Run("key Escape");
            Assert.Null(GameObject.Find("UiController/Map(Clone)"));
            Assert.NotNull(GameObject.Find("UiController/MainInterface(Clone)"));
            Assert.Equal(EnviromentEnum.Playroom, Room);
            // Escape was taken by the map, so it did not also request quit.
            Assert.False(StandInHost.QuitRequested);
            Assert.Empty(StandInHost.Errors);
        }

        [Fact]
        public void EscWithNoWindowOpenQuitsTheGame()
        {
            var game = UiGame.Skipped();
            game.Run("key Escape");
            Assert.True(StandInHost.QuitRequested);
        }
    
        [Fact]
        public void AWindowOnTheRoomChangeListClosesWhenThePlayerLeavesTheRoom()
        {
            var game = UiGame.Skipped();
            game.Run("click " + UiGame.Hud + "Hideable/Hunger");
            var table = GameHost.Find("UiController/KitchenTableWindow(Clone)");
            // Index 0 is the first child of UiController, which Unity UI draws beneath its later
            // siblings.
            Assert.Equal(0, table.transform.GetSiblingIndex());

            game.Run("click Kitchen/Door");
            Assert.Null(GameObject.Find("UiController/KitchenTableWindow(Clone)"));
            Assert.Equal(EnviromentEnum.Playroom, Room);
        }
    
        [Fact]
        public void TheBonusWindowBlocksListeningAndBearSoundsOverTheRoomUntilItCloses()
        {
            var game = UiGame.Skipped();
            var ui = UiGame.Find<MyBear.Ui.UiController>("UiController");
            game.Run("click " + UiGame.Hud + "Bonus");

            Assert.NotNull(GameObject.Find("UiController/ExpBonus(Clone)"));
            // Unlike the map, the bonus window leaves the playroom in place while setting all
            // three flags.
            Assert.True(ui.IsUiBlockingVoiceListener && ui.IsAnimationSoundsBlocked && ui.IsUiBlockingNewLevel);
            Assert.Equal(EnviromentEnum.Playroom, Room);
            game.Run("click UiController/ExpBonus(Clone)/buttonClose");
            Assert.False(ui.IsUiBlockingVoiceListener || ui.IsAnimationSoundsBlocked || ui.IsUiBlockingNewLevel);
            Assert.Empty(StandInHost.Errors);
        }
    }
}
