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
            game.Run("drag Playroom/AgeSlot1/Kesha/Body 0 300");
            game.Run("wait 1");
            Assert.Equal(100, bar.value);
            Assert.Equal("2", level.text);
            var bear = GameObject.Find("UiController/Map(Clone)/Bear").transform;
            var target = GameObject.Find("UiController/Map(Clone)/L2/BearPosition").transform.position;
            Assert.NotEqual(target, bear.position);

            game.Run("wait 1");
            Assert.NotNull(GameObject.Find("UiController/Map(Clone)"));
            game.Run("wait 1.5");
            Assert.Null(GameObject.Find("UiController/Map(Clone)"));
            var rewards = GameObject.Find("UiController/GetLevelWindow(Clone)").GetComponentsInChildren<LevelRewardItemViewCustom>();
            Assert.Contains(rewards, r => r.Text.text == "1 sticker pack");
            Assert.Equal(100, UiGame.State.Money.GetMoneyVal(MyBear.Store.Currencies.Soft));
            Assert.Empty(StandInHost.Errors);
        }
    }
}
