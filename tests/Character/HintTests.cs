/*
 * Checks when the hints appear and when they go, either by finding their objects under
 * UiController or by reading the toy's material after set waits. A hidden hint is found as null,
 * and that is how the tests check that the bubble and the potion button are gone.
 */
using Host;
using MyBear;
using MyBear.Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Character
{
    // Hints: the thought bubble over Kesha, the glow on things to play with, the energy-potion button.
    public class HintTests : CharacterTest
    {
        private const string Bubble = "UiController/ParametrHint(Clone)";
        private const string Potion = "UiController/FastUsageButton(Clone)";

        [Fact]
        public void AHungryKeshaThinksOfFoodInABubble()
        {
            Start(s => { s.CharacterParams.Hunger.Value = 10; s.CharacterParams.Fatigue.Value = 10; });
            // Hunger 10 and fatigue 10: no bubble at 29 seconds; at 30 seconds it shows the sprite
            // of the first product of the first food store, thinking plays two frames later, and
            // five seconds after that the bubble is gone.
            Game.Run("wait 29");
            Assert.Null(GameObject.Find(Bubble));

            Game.Run("wait 1");
            var apple = GameHost.Find("ConfigProvider").GetComponent<MyBear.UI.ConfigProviderProxy>().ConfigProvider.EatConfig.FoodStores[0].StoreProducts[0];
            Assert.Same(apple.Sprite, GameHost.Find(Bubble).GetComponent<MyBear.UI.View.ParametrHintView>().Sprite.sprite);
            Game.Run("frames 2");
            Assert.True(Plays("thinking"));
            Game.Run("wait 5");
            Assert.Null(GameObject.Find(Bubble));
            Assert.Empty(StandInHost.Errors);
        }

        [Fact]
        public void ThingsToPlayWithGlowOneAfterAnotherInTheRoom()
        {
            Start();
            var toy = GameHost.Find("Playroom/Toy").GetComponent<Renderer>().material;
            // The rim factor is 0 at 1.9 seconds, between 4.9 and 5 at 2.5 seconds with a voiced
            // hint active, and 0 again at 3.1 seconds.
            Game.Run("wait 1.9");
            Assert.Equal(0, toy.GetFloat("_RimFactor"));

            Game.Run("wait 0.6");
            Assert.InRange(toy.GetFloat("_RimFactor"), 4.9f, 5);
            Assert.True(AudioProvider.ActiveHintWithVoice);
            Game.Run("wait 0.6");
            Assert.Equal(0, toy.GetFloat("_RimFactor"));
            Assert.Empty(StandInHost.Errors);
        }

        [Fact]
        public void ATiredKeshaGetsAnEnergyPotionButtonInTheRoom()
        {
            Start(s => { s.CharacterParams.Fatigue.Value = 20; s.Money.AddMoney(Currencies.Hard, 20); });
            Assert.Equal("20", GameHost.Find(Potion + "/countText").GetComponent<Text>().text);
            Assert.NotNull(GameObject.Find(Potion + "/CurrencyHard"));

            // The click lifts fatigue from 20 to 70, leaves 10 hard currency and removes the
            // button.
            Game.Run("click " + Potion + "/Button");
            Assert.Equal(70, Provider.Fatigue.Value);
            Assert.Equal(10, Provider.Money.GetMoneyVal(Currencies.Hard));
            Assert.Null(GameObject.Find(Potion));
            Assert.Empty(StandInHost.Errors);
        }
    }
}
