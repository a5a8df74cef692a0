/*
 * Checks which state the body layer of Kesha's animator plays for his needs and for the player's
 * input, and what those animations change. Each test starts a fresh game from a save shaped by the
 * lambda given to Start. It then moves time and input forward with host commands (wait, frames,
 * touch, click, drag), and reads the state through Plays and the values through Provider. Four of
 * the six tests also require that the host logged no errors.
 */
using Host;
using MyBear.Audio;
using MyBear.Enums;
using MyBear.Hints;
using UnityEngine;
using Xunit;

namespace Tests.Character
{
    // Kesha's animations: how he shows his state and answers strokes, taps, fingers and growing up.
    public class AnimationTests : CharacterTest
    {
        [Fact]
        public void KeshaShowsTirednessAndHungerInHisIdle()
        {
            // Fatigue 20 and hunger 10 are both low, and the idle shows them in turn: tired at the
            // start, hungry after 10 seconds, tired again 3 seconds later.
            Start(s => { s.CharacterParams.Fatigue.Value = 20; s.CharacterParams.Hunger.Value = 10; });
            Assert.True(Plays("tired"));

            Game.Run("wait 10");
            Assert.True(Plays("hungry"));
            Game.Run("wait 3");
            Assert.True(Plays("tired"));
            Assert.Empty(StandInHost.Errors);
        }

        [Fact]
        public void StrokingKeshaPlaysLovingAndPleasesHimWhileItLasts()
        {
            Start(s => s.CharacterParams.Happiness.Value = 50);
            // The stroke raises happiness from 50 to 54 while loving plays; two seconds later
            // Kesha is idle and happiness is still 54, so the gain outlasts the animation.
            StandInHost.Drag(GameHost.Find("Playroom/AgeSlot1/Kesha/Body"), new Vector2(300, 0), 30);

            Assert.True(Plays("loving"));
            Assert.Equal(54, Provider.Happiness.Value);
            Game.Run("wait 2");
            Assert.True(Plays("idle"));
            Assert.Equal(54, Provider.Happiness.Value);
            Assert.Empty(StandInHost.Errors);
        }

        [Fact]
        public void TapsOnTheHeadPlayInTurnAndTheFourthInARowTickles()
        {
            Start();
            Game.Run("wait 1");
            // A finger on the middle of the screen, where the head is, with nothing of the interface over it.
            Game.Run("touch 540 960");
            Assert.True(Plays("tap_head"));
            // The second tap in a row plays tap_ear; two frames after the fourth tap, tickle
            // plays.
            Game.Run("click Playroom/AgeSlot1/Kesha/Head");
            Assert.True(Plays("tap_ear"));
            Game.Run("click Playroom/AgeSlot1/Kesha/Head");
            Game.Run("click Playroom/AgeSlot1/Kesha/Head");
            Game.Run("frames 2");
            Assert.True(Plays("tickle"));

            // A fifth tap does not hold him: idle is back within two seconds.
            Game.Run("click Playroom/AgeSlot1/Kesha/Head");
            Game.Run("wait 2");
            Assert.True(Plays("idle"));
            Assert.Empty(StandInHost.Errors);
        }

        [Fact]
        public void KeshaFollowsAFingerOnEmptySpace()
        {
            Start();
            // A touch on empty space starts follow, which is over within ten frames.
            Game.Run("touch 100 1700");
            Assert.True(Plays("follow"));

            Game.Run("frames 10");
            Assert.True(Plays("idle"));
            Assert.Empty(StandInHost.Errors);
        }

        [Fact]
        public void AGrowingLevelGrowsKeshaUpInTheGrowRoom()
        {
            // Level 3 with experience 99 lets one stroke reach level 4, a growing level: age
            // becomes 2, the game turns to the grow room with Kesha in AgeSlot4, and the main
            // interface is gone.
            Start(s => { s.CharacterParams.Experience.Level = 3; s.CharacterParams.Experience.Value = 99; s.CharacterParams.Happiness.Value = 50; });
            Game.Run("drag Playroom/AgeSlot1/Kesha/Body 100 0");
            Game.Run("wait 1.5");

            Assert.Equal(4, Provider.Experience.Level);
            Assert.Equal(2, Provider.Age);
            Assert.Equal(EnviromentEnum.Grow, CurrentRoom);
            Assert.True(Plays("grow", "GrowRoom"));
            Assert.NotNull(GameObject.Find("GrowRoom/AgeSlot4/Kesha"));
            Assert.Null(GameObject.Find("UiController/MainInterface(Clone)"));

            Game.Run("wait 10");
            Assert.NotEqual(EnviromentEnum.Grow, CurrentRoom);
        }

        [Fact]
        public void OnlyIdleStatesLetTheHintBubbleAndTheVoiceIn()
        {
            Start();
            var hints = GameHost.Find("ParametrHintController").GetComponent<ParametrHintController>();
            var voice = GameHost.Find("VoiceListener").GetComponent<SimpleVoiceListener>();
            Assert.True(hints.CanShowBubbleFromAnimation && voice.VoiceListeningEnableFromAnim);

            // Both flags are set while Kesha idles; one frame after a head tap both are cleared,
            // and two seconds later both are set again.
            Game.Run("click Playroom/AgeSlot1/Kesha/Head");
            Game.Run("frames 1");
            Assert.False(hints.CanShowBubbleFromAnimation || voice.VoiceListeningEnableFromAnim);
            Game.Run("wait 2");
            Assert.True(hints.CanShowBubbleFromAnimation && voice.VoiceListeningEnableFromAnim);
        }

        private static EnviromentEnum CurrentRoom
        {
            get { return GameHost.Find("EnvironmentStateController").GetComponent<MyBear.EnvironmentStateController>().CurrentState; }
        }
    }
}
