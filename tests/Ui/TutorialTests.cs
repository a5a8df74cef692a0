/*
 * Two tests drive a fresh game through the tutorial with GameHost.Run commands and with drags
 * aimed at world positions, checking the tutor bubble's text after each step. The first does every
 * care in turn: stroking, feeding, washing at the basin, bathing and putting the bear to bed. It
 * then checks that the tutorial is complete, that analytics record an end with no skip, and that
 * waiting brings level 2 while the bear sleeps. The second skips in the kitchen, and both require
 * that StandInHost logged no errors.
 */
using System.Linq;
using Host;
using MyBear.UI.View.Bathroom;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Ui
{
    // The tutorial from a fresh save: each step points the player at one care and waits until it is done.
    public class TutorialTests : PlayerTest
    {
        /// <summary>
        /// Yields null when the bubble is absent, so Assert.Null(Bubble) checks that the tutor
        /// bubble has gone rather than that its text is empty.
        /// </summary>
        private static string Bubble
        {
            get { var text = GameObject.Find("UiController/TutorBuble(Clone)/Text"); return text ? text.GetComponent<Text>().text : null; }
        }

        /// <summary>
        /// StandInHost.Drag takes an offset, not a target, so the object's screen point is
        /// subtracted: an object at (100, 200) whose target projects to (400, 260) is dragged by
        /// (300, 60).
        /// </summary>
        private static void DragTo(GameObject go, Vector3 world)
        {
            StandInHost.Drag(go, (Vector2)Camera.main.WorldToScreenPoint(world) - StandInHost.ScreenPoint(go));
        }

        [Fact]
        public void APlayerTaughtEveryCareFinishesTheTutorialAndReachesTheSecondLevel()
        {
            var game = UiGame.Start();
            game.Run("type UiController/EditName(Clone) Teddy");
            Assert.Equal("Stroke your bear with your finger!", Bubble);
            Assert.Equal(19, UiGame.Find<Slider>(UiGame.Hud + "Hideable/Happiness/Slider").value);
            // Five upward drags of 300 with a second's wait between them; the hunger prompt
            // asserted next shows that this finishes the stroking step.
            for (var i = 0; i < 5; i++)
            {
                game.Run("drag Playroom/AgeSlot1/Kesha/Body 0 300");
                game.Run("wait 1");
            }

            Assert.Equal("Your bear is hungry. Tap the hunger button to go to the kitchen!", Bubble);
            // Clicking another room's door during the hunger step leaves the same prompt, so the
            // tutorial keeps the player on the hunger button.
            game.Run("click Playroom/BathroomDoor");
            Assert.Equal("Your bear is hungry. Tap the hunger button to go to the kitchen!", Bubble);
            game.Run("click " + UiGame.Hud + "Hideable/Hunger");
            Assert.Equal("Drag the food to your bear's mouth!", Bubble);
            // The plate's Eat handle is dropped on the mouth slot; the frame run next lets the
            // following prompt appear before it is asserted.
            DragTo(GameHost.Find("UiController/KitchenTableWindow(Clone)/Scroll/Content/KitchenPlate(Clone)/Eat"), Object.FindObjectOfType<InteractiveSlot.MouthSlot>().transform.position);
            game.Run("frames 1");

            Assert.Equal("Your bear is dirty. Tap the cleanliness button to go to the bathroom!", Bubble);
            game.Run("click " + UiGame.Hud + "Hideable/Purity");
            game.Run("click Bathroom/Washbasin");
            var face = GameHost.Find("Wath/Face").transform.position + new Vector3(0, 0.1f, 1.5f);
            // The cleaner is dragged three times before the half-second wait, and then the brush
            // makes two strokes, the second ending 0.3 to the side of the first.
            for (var i = 0; i < 3; i++) DragTo(Object.FindObjectOfType<Cleaner>().gameObject, face);
            game.Run("wait 0.5");
            DragTo(Object.FindObjectOfType<Brush>().gameObject, face);
            DragTo(Object.FindObjectOfType<Brush>().gameObject, face + new Vector3(0.3f, 0, 0));
            // Leaving the basin through Back is what brings up the bathtub prompt.
            game.Run("click UiController/SubstateBack(Clone)/Back");

            Assert.Equal("Now tap the bathtub to give your bear a bath!", Bubble);
            game.Run("click Bathroom/Bathtub");
            DragTo(Object.FindObjectOfType<Soap>().gameObject, new Vector3(-1, -1, 1.5f));
            DragTo(Object.FindObjectOfType<Shower>().gameObject, new Vector3(-1, 1, 2));
            game.Run("frames 1");

            Assert.Equal("Your bear is tired. Tap the energy button to go to the bedroom!", Bubble);
            game.Run("click UiController/SubstateBack(Clone)/Back");
            Assert.Equal("Your bear is tired. Tap the energy button to go to the bedroom!", Bubble);
            game.Run("click " + UiGame.Hud + "Hideable/Fatigue");
            game.Run("frames 1");
            Assert.Equal("Tap the lamp to put your bear to sleep!", Bubble);
            // The bear is not in bed before the lamp click, so the Sleeping check that follows is
            // caused by the click.
            Assert.False(UiGame.Provider.Fatigue.InBed);
            game.Run("click Bedroom/Lamp/Lamp_1(Clone)");
            Assert.True(UiGame.Provider.Fatigue.Sleeping);

            Assert.Null(Bubble);
            Assert.True(UiGame.Provider.GameState.TuttorialComplete);
            Assert.Equal("Teddy", UiGame.Provider.Name);
            Assert.Contains(StandInHost.AnalyticsEvents, e => e.Name == "Tutorial_End");
            Assert.DoesNotContain(StandInHost.AnalyticsEvents, e => e.Name == "Tutorial_Skip");
            // After twelve seconds the level window is shown with level 2, and the bear is still
            // sleeping.
            game.Run("wait 12");
            Assert.NotNull(GameObject.Find("UiController/GetLevelWindow(Clone)"));
            Assert.Equal(2, UiGame.Provider.Experience.Level);
            Assert.True(UiGame.Provider.Fatigue.Sleeping);
            Assert.NotEqual(Color.white, Shader.GetGlobalColor("_ColorToApply"));
            Assert.Empty(StandInHost.Errors);
        }
    
        [Fact]
        public void SkippingInTheKitchenTakesTheTutorialFoodBackAndEndsTheTutorialWithTheWholeHud()
        {
            var game = UiGame.Start();
            game.Run("click UiController/EditName(Clone)/buttonClose");
            for (var i = 0; i < 5; i++)
            {
                game.Run("drag Playroom/AgeSlot1/Kesha/Body 0 300");
                game.Run("wait 1");
            }
            game.Run("click " + UiGame.Hud + "Hideable/Hunger");
            // At the kitchen step the save holds exactly one food, the one given for the tutorial.
            Assert.Single(UiGame.Provider.GameState.ItemsParams.FoodParams.AvailableEat);

            game.Run("click UiController/TutorialSkip(Clone)/Skip");
            Assert.Null(Bubble);
            Assert.Null(GameObject.Find("UiController/TutorialSkip(Clone)"));
            Assert.Empty(UiGame.Provider.GameState.ItemsParams.FoodParams.AvailableEat);
            Assert.True(UiGame.Provider.GameState.TuttorialComplete);
            Assert.Equal(0, UiGame.Provider.Experience.Value);
            foreach (var button in new[] { "Hunger", "Fatigue", "Purity" })
                Assert.NotNull(GameObject.Find(UiGame.Hud + "Hideable/" + button));
            Assert.NotNull(GameObject.Find(UiGame.Hud + "Bonus"));
            // Assert.Equal compares in order, and Distinct keeps first occurrences, so
            // Tutorial_End must be recorded before Tutorial_Skip.
            Assert.Equal(new[] { "Tutorial_End", "Tutorial_Skip" }, StandInHost.AnalyticsEvents.Select(e => e.Name).Where(n => n.StartsWith("Tutorial")).Distinct());
            Assert.Empty(StandInHost.Errors);
        }
    }
}
