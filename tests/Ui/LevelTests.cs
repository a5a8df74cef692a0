/*
 * Plays level-ups on returning saves set to 24 experience, which one stroke or wash carries to
 * level 2. It checks the XP bar and level text, the map that opens to jump the bear to the next
 * level, the rewards window that follows, and the level-up held back while the bath is open. The
 * last test instead opens a level not yet reached from the map.
 */
using System.Linq;
using MyBear.UI.View;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Ui
{
    // Reaching a level: the XP bar fills, the map shows the bear jumping to the new level, then the level's rewards.
    public class LevelTests : PlayerTest
    {
        [Fact]
        public void TheLastXpPointFillsTheBarThenTheMapJumpsTheBearOnAndShowsTheRewards()
        {
            var game = UiGame.Returning(s =>
            {
                s.CharacterParams.Experience.Value = 24;
                s.CharacterParams.Happiness.Value = 50;
            });
            var bar = UiGame.Find<Slider>(UiGame.Hud + "Level/Slider");
            var level = UiGame.Find<Text>(UiGame.Hud + "Level/Text");
            // Dragging up the bear's body strokes it, which here completes the experience for
            // level 2.
            game.Run("drag Playroom/AgeSlot1/Kesha/Body 0 300");
            game.Run("wait 1");
            Assert.Equal(100, bar.value);
            Assert.Equal("2", level.text);
            var bear = GameObject.Find("UiController/Map(Clone)/Bear").transform;
            var target = GameObject.Find("UiController/Map(Clone)/L2/BearPosition").transform.position;
            // One second in, the map's bear is still on its way to the L2 marker.
            Assert.NotEqual(target, bear.position);

            game.Run("wait 1");
            Assert.NotNull(GameObject.Find("UiController/Map(Clone)"));
            game.Run("wait 1.5");
            // About 3.5 s after the stroke, the map closes and the rewards window replaces it.
            Assert.Null(GameObject.Find("UiController/Map(Clone)"));
            var rewards = GameObject.Find("UiController/GetLevelWindow(Clone)").GetComponentsInChildren<LevelRewardItemViewCustom>();
            Assert.Contains(rewards, r => r.Text.text == "1 sticker pack");
            // The level's soft money reward lands in the wallet, leaving 100 soft in all.
            Assert.Equal(100, UiGame.Provider.Money.GetMoneyVal(MyBear.Store.Currencies.Soft));
            Assert.Empty(StandInHost.Errors);
        }
    
        [Fact]
        public void TheLevelUpMapCannotBeClosedWhileTheBearJumps()
        {
            var game = UiGame.Returning(s =>
            {
                s.CharacterParams.Experience.Value = 24;
                s.CharacterParams.Happiness.Value = 50;
            });
            game.Run("drag Playroom/AgeSlot1/Kesha/Body 0 300");
            game.Run("wait 1");
            // Escape while the bear jumps neither closes the map nor asks the host to quit the
            // app.
            game.Run("key Escape");
            Assert.NotNull(GameObject.Find("UiController/Map(Clone)"));
            Assert.False(StandInHost.QuitRequested);
        }

        [Fact]
        public void ALevelReachedInTheBathWaitsUntilTheBearIsBackInARoom()
        {
            var game = UiGame.Returning(s =>
            {
                s.CharacterParams.Experience.Value = 24;
                s.CharacterParams.Purity.Value = 40;
            });
            game.Run("click Playroom/BathroomDoor");
            game.Run("click Bathroom/Bathtub");
            var soap = Object.FindObjectOfType<MyBear.UI.View.Bathroom.Soap>().gameObject;
            // Drags the soap to a world point in the tub view, and the washing gives the
            // experience for level 2.
            StandInHost.Drag(soap, (Vector2)Camera.main.WorldToScreenPoint(new Vector3(-1, -1, 1.5f)) - StandInHost.ScreenPoint(soap));
            game.Run("wait 3");
            Assert.Equal(2, UiGame.Provider.Experience.Level);
            // The level is reached, but its map waits while the bath is open.
            Assert.Null(GameObject.Find("UiController/Map(Clone)"));

            game.Run("click UiController/SubstateBack(Clone)/Back");
            // Back in the bathroom, the held map opens within three frames.
            game.Run("frames 3");
            Assert.NotNull(GameObject.Find("UiController/Map(Clone)"));
        }

        [Fact]
        public void AMapLevelButtonShowsThatLevelsRewardsDimmedUntilItIsReached()
        {
            var game = UiGame.Skipped();
            game.Run("click " + UiGame.Hud + "Level");
            game.Run("click UiController/Map(Clone)/L3");

            // An unreached level's window opens dimmed by its fader, in place of the map, and
            // shows 75 as its money.
            Assert.NotNull(GameObject.Find("UiController/GetLevelWindow(Clone)/fader"));
            Assert.Equal("75", UiGame.Find<Text>("UiController/GetLevelWindow(Clone)/moneyText").text);
            Assert.Null(GameObject.Find("UiController/Map(Clone)"));
            // Closing it returns to the map.
            game.Run("click UiController/GetLevelWindow(Clone)/buttonClose");
            Assert.NotNull(GameObject.Find("UiController/Map(Clone)"));
            Assert.Empty(StandInHost.Errors);
        }
    }
}
