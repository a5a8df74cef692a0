/*
 * Tests the kitchen table, which groups the food in stock onto three plates and feeds the bear by
 * dragging a plate's food to the MouthSlot. StartInKitchen seeds hunger and one Eatable per given
 * id, then walks through the kitchen door. The Plates and Groups helpers read the table anew each
 * time, so they always show the current layout. The tests cover stacking and counts, scrolling
 * past three groups, the store button on an empty table, buying in the food square, eating,
 * refusal on a full stomach, potions, and food kept across a restart.
 */
using System.Collections.Generic;
using System.Linq;
using Host;
using InteractiveSlot;
using MyBear.Eat;
using MyBear.Ui.Common;
using MyBear.UI.View.KitchenTable;
using UnityEngine;
using Xunit;

namespace Tests.Rooms
{
    // The kitchen table: the food in stock on three plates, dragged to the bear's mouth.
    public class FeedingTests : RoomTest
    {
        /// <summary>
        /// Each id adds its own Eatable, so repeated ids make a stack; "apple", "apple" shows one
        /// plate with the count 2.
        /// </summary>
        private void StartInKitchen(float hunger, params string[] food)
        {
            Start(s =>
            {
                s.CharacterParams.Hunger.Value = hunger;
                foreach (var id in food) s.ItemsParams.FoodParams.AvailableEat.Add(new Eatable { Id = id });
            });
            Game.Run("click Playroom/KitchenDoor");
        }

        private static List<TableItem> Plates { get { return Object.FindObjectOfType<KitchenTableView>().GetTableItems(); } }

        /// <summary>
        /// One group id per plate, in plate order; an empty plate gives "".
        /// </summary>
        private static string[] Groups { get { return Plates.Select(p => p.GroupId).ToArray(); } }

        private static List<Eatable> Food { get { return Provider.GameState.ItemsParams.FoodParams.AvailableEat; } }

        private void Feed(int plate)
        {
            // Drags the food of the plate with the given index onto the mouth slot, then runs one
            // frame so the result is applied before the assertions.
            DragTo(Plates[plate].Eat.gameObject, Object.FindObjectOfType<MouthSlot>().transform.position);
            Game.Run("frames 1");
        }

        [Fact]
        public void TheKitchenTableShowsTheFoodInStockOnItsPlates()
        {
            StartInKitchen(40, "apple", "pizza", "apple");

            // Two apples share the first plate and show the count 2. A single pizza shows no
            // count, and the third plate has its image turned off. With only two groups there is
            // no Next button.
            Assert.Equal(new[] { "apple", "pizza", "" }, Groups);
            Assert.Equal("2", Plates[0].Eat.Text.text);
            // The first plate's sprite is the same object as the first eatable config's sprite.
            Assert.Same(Get<MyBear.UI.ConfigProviderProxy>("ConfigProvider").ConfigProvider.EatablesConfig.Eatables[0].Sprite, Plates[0].Eat.Image.sprite);
            Assert.True(Plates[1].Eat.HideImage && Plates[1].Eat.Image.enabled && Plates[1].Eat.Text.text == "");
            Assert.False(Plates[2].Eat.Image.enabled);
            Assert.Null(GameObject.Find("UiController/KitchenTableWindow(Clone)/Scroll/Next"));
            Assert.Empty(StandInHost.Errors);
        }

        [Fact]
        public void AnEmptyTableOffersTheFoodStoreOnItsMiddlePlate()
        {
            StartInKitchen(40);

            var store = Plates[1];
            // With nothing in stock, the middle plate becomes a store button: its Button is
            // enabled and its food part disabled. Clicking it opens the food square.
            Assert.True(store.Button.enabled && !store.Eat.enabled);
            Assert.NotNull(store.Eat.GetComponent<ButtonListener>());
            Click(store.Eat.gameObject);
            Assert.NotNull(GameObject.Find("UiController/FoodSquareWindow(Clone)"));
            Assert.Empty(StandInHost.Errors);
        }

        [Fact]
        public void AFoodIsBoughtInAStoreOfTheFoodSquare()
        {
            const string Square = "UiController/FoodSquareWindow(Clone)/";
            Start(s =>
            {
                // Level 2 and a new bakery: the bakery shows its store sprite and a New badge, the
                // pharmacy shows its lock sprite, and fruits has no badge.
                s.CharacterParams.Experience.Level = 2;
                s.ItemsParams.FoodParams.AddNewStore("bakery");
            });
            Game.Run("click Playroom/KitchenDoor");
            Click(Plates[1].Eat.gameObject);
            var stores = Get<MyBear.UI.ConfigProviderProxy>("ConfigProvider").ConfigProvider.EatConfig.FoodStores;
            Assert.Same(stores[1].StoreSprite, Get<UnityEngine.UI.Image>(Square + "bakery").sprite);
            Assert.Same(stores[2].LockSprite, Get<UnityEngine.UI.Image>(Square + "pharmacy").sprite);
            Assert.NotNull(GameObject.Find(Square + "bakery/New"));
            Assert.Null(GameObject.Find(Square + "fruits/New"));

            Game.Run("click " + Square + "bakery");
            // Entering the store marks it as seen. Buying its product adds one pizza, spends hard
            // currency down to 0 and reports a Hard_Spend event.
            Assert.False(Provider.GameState.ItemsParams.FoodParams.NewStoresContains("bakery"));
            Assert.Equal("Bakery", Get<UnityEngine.UI.Text>("UiController/FoodMarketWindow(Clone)/Title").text);
            Game.Run("click UiController/FoodMarketWindow(Clone)/Products/Product(Clone)");
            Assert.Equal("pizza", Assert.Single(Food).Id);
            Assert.Equal(0, Provider.GameState.Money.GetMoneyVal(MyBear.Store.Currencies.Hard));
            Assert.Contains(StandInHost.AnalyticsEvents, e => e.Name == "Hard_Spend" && e.Parameters.ContainsKey("Hard_Spend_pizza"));
            Game.Run("click UiController/FoodMarketWindow(Clone)/buttonClose");
            Assert.NotNull(GameObject.Find(Square + "bakery"));
            Assert.Null(GameObject.Find(Square + "bakery/New"));
            Assert.Empty(StandInHost.Errors);
        }

        [Fact]
        public void MoreFoodsThanPlatesScrollWithTheTableButtons()
        {
            StartInKitchen(40, "apple", "pizza", "milk", "cake");
            // Four groups on three plates. Each button moves the view by one plate, with a
            // one-second wait for the move, and each move plays the plate sound once.
            Assert.Equal(new[] { "apple", "pizza", "milk" }, Groups);

            Game.Run("click UiController/KitchenTableWindow(Clone)/Scroll/Next");
            Game.Run("wait 1");
            Assert.Equal(new[] { "pizza", "milk", "cake" }, Groups);
            Game.Run("click UiController/KitchenTableWindow(Clone)/Scroll/Prev");
            Game.Run("wait 1");
            Assert.Equal(new[] { "apple", "pizza", "milk" }, Groups);
            Assert.Equal(2, StandInHost.PlayedSounds.Count(s => s == "SFX0027_Plate"));
            Assert.Empty(StandInHost.Errors);
        }

        [Fact]
        public void FoodDraggedToTheMouthIsEaten()
        {
            StartInKitchen(40, "apple", "apple");

            Feed(0);
            // Hunger goes from 40 to 60. One apple is left, so the plate shows no count; all three
            // plates remain and nothing stays selected.
            Assert.Equal(60, Provider.Hunger.Value);
            Assert.True(Bear.Handler["Eating"]);
            Assert.Equal(Animator.StringToHash("Body_anim.eating"), Bear.Animator.GetCurrentAnimatorStateInfo(0).fullPathHash);
            Assert.Equal("apple", Assert.Single(Food).Id);
            Assert.Equal("", Plates[0].Eat.Text.text);
            Assert.Equal(3, Object.FindObjectsOfType<PlateEat>().Length);
            Assert.False(PlateEat.AnySelected);
            Assert.Empty(StandInHost.Errors);
        }

        [Fact]
        public void AFullBearRefusesFoodAndItGoesBackToItsPlate()
        {
            // At full hunger the bear refuses, and after the wait the food is still in stock.
            StartInKitchen(100, "apple");

            Feed(0);
            Assert.True(Bear.Handler["NotHungry"]);
            Game.Run("wait 0.5");
            Assert.Single(Food);
            Assert.Equal(3, Object.FindObjectsOfType<PlateEat>().Length);
            Assert.False(PlateEat.AnySelected);
            Assert.Empty(StandInHost.Errors);
        }

        [Fact]
        public void APotionIsTakenOnAFullStomachUnlessItCanDoNothing()
        {
            StartInKitchen(100, "energy_potion", "youth_potion");
            // At hunger 100, with fatigue as the game started it, both potions are refused.
            Feed(0);
            Feed(1);
            Game.Run("wait 0.5");
            Assert.Equal(2, Food.Count);
            Assert.True(Bear.Handler["NotHungry"]);

            // Once fatigue is at 50, the energy potion is taken and restores fatigue to 100, while
            // the youth potion stays.
            Provider.Fatigue.Value = 50;
            Feed(0);
            Assert.Equal("youth_potion", Assert.Single(Food).Id);
            Assert.Equal(100, Provider.Fatigue.Value);
        }

        [Fact]
        public void EatingTheLastOfAFoodBringsTheWaitingFoodToTheTable()
        {
            StartInKitchen(40, "apple", "pizza", "milk", "cake");

            // Eating the only apple empties its group, so cake moves onto the table and the Next
            // button goes away.
            Feed(0);
            Game.Run("wait 1");
            Assert.Equal(new[] { "pizza", "milk", "cake" }, Groups);
            Assert.Null(GameObject.Find("UiController/KitchenTableWindow(Clone)/Scroll/Next"));
            Assert.Empty(StandInHost.Errors);
        }

        [Fact]
        public void TheFoodLeftIsKeptOverARestart()
        {
            StartInKitchen(40, "apple", "apple");
            Feed(0);
            Game.Run("quit");

            // A new host on the same persistent data path reloads the saved state; 30 frames let
            // it settle.
            Game = new GameHost(StandInHost.PersistentDataPath).PastSplash();
            Game.Run("frames 30");
            Assert.Equal("apple", Assert.Single(Food).Id);
            Game.Run("click Playroom/KitchenDoor");
            Assert.Equal(new[] { "apple", "", "" }, Groups);
            Assert.NotNull(Plates[0].Eat.Image.sprite);
            // The saved GameState string must not contain the text ParametreRewards.
            Assert.DoesNotContain("ParametreRewards", PlayerPrefs.GetString("GameState"));
        }
    }
}
