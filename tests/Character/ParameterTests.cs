/*
 * Each test seeds the bear's parameters through Start's callback, drives the game with text
 * commands such as waits, clicks and drags, and reads the results from Provider, in the first test
 * also from the UI sliders.
 */
using UnityEngine;
using Xunit;

namespace Tests.Character
{
    // Kesha's parameters: how time, sleep, the face's two halves and actions change them.
    public class ParameterTests : CharacterTest
    {
        [Fact]
        public void ParametersWearOffWithTimeAndStayWithinZeroAndAHundred()
        {
            // Hunger starts at half a point so that a minute's wear can carry it past zero; the
            // expected 0, not a negative value, is the lower bound holding.
            Start(s => { s.CharacterParams.Hunger.Value = 0.5f; s.CharacterParams.Happiness.Value = 60; });
            Game.Run("wait 60");

            Assert.Equal(0, Provider.Hunger.Value);
            Assert.Equal(59, Provider.Happiness.Value);
            Assert.Equal(0, Slider("Hunger"));
            Assert.Equal(59, Slider("Happiness"));
            Assert.Empty(StandInHost.Errors);
        }

        [Fact]
        public void ASleepingBearWakesUpOnceRested()
        {
            Start(s => s.CharacterParams.Fatigue.Value = 99);
            GoTo("Bedroom");
            Game.Run("click Bedroom/Lamp/Lamp_1(Clone)");
            Assert.True(Provider.InBed && Provider.Sleeping);
            Game.Run("frames 2");
            Assert.True(Plays("sleep", "Bedroom"));

            Game.Run("wait 60");

            // Reaching 100 ends the sleep: the bear is out of bed and the sleep animation stops.
            Assert.Equal(100, Provider.Fatigue.Value);
            Assert.False(Provider.InBed || Provider.Sleeping);
            Assert.False(Plays("sleep", "Bedroom"));
            Assert.Empty(StandInHost.Errors);
        }

        [Fact]
        public void TheFaceGetsDirtyOnBothHalvesAlike()
        {
            Start();
            Game.Run("wait 60");

            var face = Provider.PurityFace;
            // Both halves end at 49 and together make Value's 98.
            Assert.Equal(98, face.Value);
            Assert.Equal(49, face.ValueBrush);
            Assert.Equal(49, face.ValueCleaner);
        }

        [Fact]
        public void ExperienceGrowsByTheActionPlusTheBonus()
        {
            Start(s => { s.CharacterParams.Happiness.Value = 50; s.CharacterParams.Experience.Bonus = 50; });
            Game.Run("drag Playroom/AgeSlot1/Kesha/Body 100 0");

            // Without a bonus the same drag gives 1 point (next test), so a bonus of 50 adds half
            // again: 1 × 1.5 = 1.5.
            Assert.Equal(1.5f, Provider.Experience.Value);
            Assert.Equal(1, Provider.Experience.Level);
        }

        [Fact]
        public void AnActionChangesTheParametersItsConfigNames()
        {
            Start(s => { s.CharacterParams.Happiness.Value = 50; s.CharacterParams.Hunger.Value = 50; });
            Game.Run("drag Playroom/AgeSlot1/Kesha/Body 100 0");

            Assert.Equal(52, Provider.Happiness.Value);
            Assert.Equal(1, Provider.Experience.Value);
            // Hunger stays at 50, as a parameter the action leaves alone.
            Assert.Equal(50, Provider.Hunger.Value);
            Assert.Empty(StandInHost.Errors);
        }
    }
}
