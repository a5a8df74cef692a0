/*
 * Pins down the rules that Kesha's behaviour rests on. Each test arranges a save through Start,
 * acts through host commands, and reads the result from Provider, the scene or the animator. The
 * cases cover the idle rounds across a room change, the order of moods, which age slot holds
 * Kesha, the limits at the last age and level, how the face's two halves add up, potions from
 * stock, and sleep.
 */
using Host;
using MyBear.Eat;
using MyBear.Enums;
using MyBear.Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Character
{
    // The rules Kesha's jobs rest on: idle animation rounds, mood flags, age slots and limits, the face's halves,
    // potions from stock and sleep.
    public class CharacterRuleTests : CharacterTest
    {
        [Fact]
        public void IdleAnimationsGoOnAfterKeshaComesBackToHisRoom()
        {
            // Leaving for the bedroom and coming back keeps the idle rounds going: with hunger 10,
            // hungry plays 10.5 seconds in.
            Start(s => s.CharacterParams.Hunger.Value = 10);
            GoTo("Bedroom");
            GoTo("Playroom");

            Game.Run("wait 10.5");
            Assert.True(Plays("hungry"));
        }

        [Fact]
        public void DirtIsShownInTheRoundAfterHunger()
        {
            // With only purity low, the round at 10 seconds stays idle and dirty shows in the next
            // one, at 20 seconds.
            Start(s => s.CharacterParams.Purity.Value = 10);
            Game.Run("wait 10");
            Assert.True(Plays("idle"));

            Game.Run("wait 10");
            Assert.True(Plays("dirty"));
        }

        [Fact]
        public void TirednessShowsBeforeSadnessAndKeshaCheersUpAboveTheCriticalValue()
        {
            Start(s => { s.CharacterParams.Happiness.Value = 29; s.CharacterParams.Fatigue.Value = 30; s.Money.AddMoney(Currencies.Hard, 20); });
            Assert.True(Plays("tired"));

            // The stroke alone leaves him tired; once the potion clears the fatigue he idles
            // rather than looking sad, so the stroke has lifted happiness from 29 past the
            // critical value.
            Game.Run("drag Playroom/AgeSlot1/Kesha/Body 100 0");
            Game.Run("frames 10");
            Assert.True(Plays("tired"));
            Game.Run("click UiController/FastUsageButton(Clone)/Button");
            Game.Run("frames 2");
            Assert.True(Plays("idle"));
        }

        [Fact]
        public void WithoutASlotForHisAgeKeshaStandsInTheLastOne()
        {
            // No slot exists for age 3, so Kesha takes AgeSlot4, the last one, in the playroom and
            // in the bedroom, and the current slot reports age 4.
            Start(s => s.CharacterParams.Experience.Age = 3);
            Assert.NotNull(GameObject.Find("Playroom/AgeSlot4/Kesha"));
            Assert.Equal(4, GameHost.Find("AgeController").GetComponent<Animation.Character.AgeController>().CurrentSlot.Age);

            GoTo("Bedroom");
            Assert.NotNull(GameObject.Find("Bedroom/AgeSlot4/Kesha"));
        }

        [Fact]
        public void AtTheLastAgeAGrowingLevelLeavesKeshaAsHeIs()
        {
            // At age 6 a growing level still takes the level from 3 to 4, but age stays 6,
            // IncreasedAge stays false and no grow room opens.
            Start(s => { s.CharacterParams.Experience.Level = 3; s.CharacterParams.Experience.Value = 99; s.CharacterParams.Experience.Age = 6; s.CharacterParams.Happiness.Value = 50; });
            Game.Run("drag Playroom/AgeSlot4/Kesha/Body 100 0");
            Game.Run("wait 1.5");

            Assert.Equal(4, Provider.Experience.Level);
            Assert.Equal(6, Provider.Age);
            Assert.False(Provider.Experience.IncreasedAge);
            Assert.Null(GameObject.Find("GrowRoom"));
        }

        [Fact]
        public void AtTheLastLevelActionsGiveNoMoreExperience()
        {
            // At level 5 a stroke still adds 2 happiness (50 to 52) while experience stays at 10.
            Start(s => { s.CharacterParams.Experience.Level = 5; s.CharacterParams.Experience.Value = 10; s.CharacterParams.Happiness.Value = 50; });
            Game.Run("drag Playroom/AgeSlot1/Kesha/Body 100 0");

            Assert.Equal(52, Provider.Happiness.Value);
            Assert.Equal(10, Provider.Experience.Value);
        }

        [Fact]
        public void TheFaceIsAsCleanAsItsTwoHalvesTogether()
        {
            // Brush half 0 plus cleaner half 50 gives a face of 50; a minute later the cleaner
            // half is 49 and the brush half still 0, so the face is 0 + 49 = 49.
            Start(s => { var face = s.CharacterParams.PurityFace; face.ValueBrush = 0; face.ValueCleaner = 50; face.Value = 50; });
            Game.Run("wait 60");

            Assert.Equal(0, Provider.PurityFace.ValueBrush);
            Assert.Equal(49, Provider.PurityFace.ValueCleaner);
            Assert.Equal(49, Provider.PurityFace.Value);
        }

        [Fact]
        public void AnOwnedEnergyPotionIsTakenFromStockWithoutPaying()
        {
            Start(s =>
            {
                s.CharacterParams.Fatigue.Value = 20;
                s.ItemsParams.FoodParams.AvailableEat.Add(new Eatable { Id = "energy_potion", Potion = PotionEnum.EnergyPotion });
            });
            Assert.Equal("1", GameHost.Find("UiController/FastUsageButton(Clone)/countText").GetComponent<Text>().text);

            // The button counts the one owned potion; clicking it raises fatigue from 20 to 70 and
            // leaves AvailableEat empty.
            Game.Run("click UiController/FastUsageButton(Clone)/Button");
            Assert.Equal(70, Provider.Fatigue.Value);
            Assert.Equal(10, Provider.Money.GetMoneyVal(Currencies.Hard));
            Assert.Empty(Provider.GameState.ItemsParams.FoodParams.AvailableEat);
            Assert.Empty(StandInHost.Errors);
        }

        [Fact]
        public void ASleepingKeshaFollowsNoFinger()
        {
            Start();
            GoTo("Bedroom");
            Game.Run("click Bedroom/Lamp/Lamp_1(Clone)");
            // With Kesha asleep after the lamp click, a touch on empty space leaves sleep playing
            // instead of starting follow.
            Game.Run("touch 100 1700");

            Assert.True(Plays("sleep", "Bedroom"));
        }
    }
}
