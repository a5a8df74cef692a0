/*
 * Sets up a returning save and reads the main interface sliders. The hunger slider's value and
 * colours are checked, switching from the critical to the normal hint colours once the bear is
 * fed, and so is the purity slider. Feeding goes through the hunger slider, which opens the
 * kitchen table, and then a drag onto the mouth slot.
 */
using Host;
using MyBear.Eat;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Ui
{
    // The main interface: the bear's needs on sliders, red while low; purity is the mean of body and face purity.
    public class HudTests : PlayerTest
    {
        [Fact]
        public void TheHudFollowsTheBearsNeedsAndColoursTheLowOnes()
        {
            var game = UiGame.Returning(s =>
            {
                s.CharacterParams.Hunger.Value = 10;
                s.CharacterParams.Purity.Value = 40;
                s.CharacterParams.PurityFace.Value = 60;
                s.ItemsParams.FoodParams.AvailableEat.Add(new Eatable { Id = "pizza" });
            });
            var hunger = UiGame.Find<MyBear.UI.View.MainSliderView>(UiGame.Hud + "Hideable/Hunger");
            var hints = UiGame.Find<MyBear.UI.ConfigProviderProxy>("ConfigProvider").ParametrHintConfig;
            Assert.Equal(10, hunger.Slider.value);
            Assert.Equal(hints.CriticalFront, hunger.Front.color);
            // Purity 40 and face purity 60 give their mean, 50.
            Assert.Equal(50, UiGame.Find<Slider>(UiGame.Hud + "Hideable/Purity/Slider").value);

            game.Run("click " + UiGame.Hud + "Hideable/Hunger");
            var plate = GameHost.Find("UiController/KitchenTableWindow(Clone)/Scroll/Content/KitchenPlate(Clone)/Eat");
            StandInHost.Drag(plate, (Vector2)Camera.main.WorldToScreenPoint(Object.FindObjectOfType<InteractiveSlot.MouthSlot>().transform.position) - StandInHost.ScreenPoint(plate));
            // Hunger 10 plus the pizza makes 50, which is out of the critical colours.
            Assert.Equal(50, hunger.Slider.value);
            Assert.Equal(hints.NormalFront, hunger.Front.color);
            Assert.Equal(hints.NormalBack, hunger.Back.color);
            Assert.Empty(StandInHost.Errors);
        }
    }
}
