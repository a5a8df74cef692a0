/*
 * Opens the map from the level bar and works through its tabs. It covers the options tab's sound
 * and music toggles and how they persist across a restart, and renaming the bear from the info
 * tab. It also covers the per-level markers, backgrounds, text colours and chest icons built from
 * the levels config. Map is the path prefix that every map child is found under.
 */
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Ui
{
    // The map the level bar opens: its options tab holds the sound settings, its info tab the bear's name.
    public class MapTests : PlayerTest
    {
        private const string Map = "UiController/Map(Clone)/";

        // Switched off, the sound plays no more (not even the game scene's opening sound), and the music stops.
        [Fact]
        public void TheOptionsTabSwitchesTheSoundOffForGood()
        {
            var game = UiGame.Skipped();
            game.Run("click " + UiGame.Hud + "Level");
            game.Run("click " + Map + "Options");
            game.Run("click " + Map + "OptionsTab/Sound");
            // The audio settings report sound off as soon as the toggle is tapped.
            Assert.False(DRARITEC.Audio.AudioSettings.IsSoundOn());
            game.Run("quit");

            game = new GameHost(StandInHost.PersistentDataPath).PastSplash();
            game.Run("wait 3");
            game.Run("click " + UiGame.Hud + "Level");
            Assert.False(UiGame.Find<Toggle>(Map + "OptionsTab/Sound").isOn);
            Assert.True(UiGame.Find<Toggle>(Map + "OptionsTab/Music").isOn);
            // No sound has played since the restart, yet music keeps the Default playlist until
            // its own toggle clears it.
            Assert.Empty(StandInHost.PlayedSounds);
            Assert.Equal("Default", StandInHost.Playlist);
            game.Run("click " + Map + "OptionsTab/Music");
            Assert.Null(StandInHost.Playlist);
        }

        [Fact]
        public void TheInfoTabRenamesTheBearUpToTenLetters()
        {
            var game = UiGame.Skipped();
            game.Run("click " + UiGame.Hud + "Level");
            game.Run("click " + Map + "InfoButton");
            Assert.Equal("Kesha", UiGame.Find<Text>(Map + "Info/Name").text);
            game.Run("click " + Map + "Info/NameEditButton");

            // Typing 12 letters into the name editor submits them, and only the first 10 are kept,
            // both on screen and in the game state.
            game.Run("type UiController/EditName(Clone) Maximilianus");
            Assert.Null(GameObject.Find("UiController/EditName(Clone)"));
            Assert.Equal("Maximilian", UiGame.Find<Text>(Map + "Info/Name").text);
            Assert.Equal("Maximilian", UiGame.Provider.Name);
            Assert.Empty(StandInHost.Errors);
        }
    
        [Fact]
        public void AnEmptyNameLeavesTheBearsNameAsItWas()
        {
            // A new game opens with the name editor already up, so no map is needed.
            var game = UiGame.Start();
            // Submitting without text closes the editor and keeps the old name.
            game.Run("type UiController/EditName(Clone)");
            Assert.Null(GameObject.Find("UiController/EditName(Clone)"));
            Assert.Equal("Kesha", UiGame.Provider.Name);
        }
    
        [Fact]
        public void TheMapMarksTheCurrentLevelAndTellsReachedLevelsFromTheOthers()
        {
            var game = UiGame.Skipped();
            game.Run("click " + UiGame.Hud + "Level");
            var levels = UiGame.Find<MyBear.UI.ConfigProviderProxy>("ConfigProvider").ConfigProvider.LevelsConfig;

            // Level 1 is reached on this save, so it carries the current-level marker, the
            // received background and the received text colour.
            Assert.NotNull(GameObject.Find(Map + "L1/marker"));
            Assert.NotNull(GameObject.Find(Map + "L1/bgReceived"));
            Assert.Equal(levels.ColorTextReceived, UiGame.Find<Text>(Map + "L1/textLevel").color);
            Assert.Equal("1", UiGame.Find<Text>(Map + "L1/textLevel").text);
            Assert.Null(GameObject.Find(Map + "L2/marker"));
            Assert.NotNull(GameObject.Find(Map + "L2/bgNotReceived"));
            Assert.Null(GameObject.Find(Map + "L2/bgReceived"));
            Assert.Equal(levels.ColorTextNonReceived, UiGame.Find<Text>(Map + "L2/textLevel").color);
            Assert.Equal("2", UiGame.Find<Text>(Map + "L2/textLevel").text);
            // Level 2 shows a single chest icon from its config.
            Assert.NotNull(GameObject.Find(Map + "L2/SingleChest"));
        }

        [Fact]
        public void ALevelWithNoChestIconsShowsNoChest()
        {
            var game = UiGame.Skipped();
            // Levels[1] is level 2's entry. Emptied before the map is built, it drops that chest
            // while the neighbouring level keeps its own.
            UiGame.Find<MyBear.UI.ConfigProviderProxy>("ConfigProvider").ConfigProvider.LevelsConfig.Levels[1].ChestIcons = new Sprite[0];
            game.Run("click " + UiGame.Hud + "Level");

            Assert.NotNull(GameObject.Find(Map + "L2/textLevel"));
            Assert.Null(GameObject.Find(Map + "L2/SingleChest"));
            Assert.NotNull(GameObject.Find(Map + "L3/SingleChest"));
            Assert.Empty(StandInHost.Errors);
        }
    }
}
