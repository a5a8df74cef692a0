/*
 * Moves the player between rooms and checks the environment state controller along the way: which
 * room roots are active, where the bear's transform sits, which UI windows come and go, what is
 * saved on leaving, and which cameras are on. After each host command, ShownRooms reads the active
 * rooms and Rooms gives the controller's current and previous state.
 */
using System.Linq;
using MyBear.Eat;
using MyBear.Enums;
using MyBear.GameState;
using MyBear.UI.View.KitchenTable;
using UnityEngine;
using Xunit;

namespace Tests.Rooms
{
    // Moving between the rooms: one room shown at a time, with its bear, windows and cameras.
    public class RoomSwitchingTests : RoomTest
    {
        /// <summary>
        /// These are all the room roots a test may see. ShownRooms keeps this order, so any
        /// expected array must list rooms in it.
        /// </summary>
        private static readonly string[] RoomNames = { "Playroom", "Kitchen", "Bathroom", "Bedroom", "Bath", "Wath", "Customroom", "GrowRoom" };

        private static string[] ShownRooms
        {
            // GameObject.Find only returns active objects, so a room counts as shown exactly while
            // its root is active.
            get { return RoomNames.Where(r => GameObject.Find(r) != null).ToArray(); }
        }

        [Fact]
        public void TheGameOpensInTheStartRoomWithTheBear()
        {
            Start();

            Assert.Equal(EnviromentEnum.Playroom, Rooms.CurrentState);
            Assert.Equal(new[] { "Playroom" }, ShownRooms);
            Assert.Equal("Playroom", Bear.transform.root.name);
            Assert.Empty(StandInHost.Errors);
        }

        [Fact]
        public void TappingADoorTakesThePlayerToItsRoom()
        {
            Start();

            Game.Run("click Playroom/KitchenDoor");
            Assert.Equal(EnviromentEnum.Kitchen, Rooms.CurrentState);
            Assert.Equal(EnviromentEnum.Playroom, Rooms.PreviousState);
            Assert.Equal(new[] { "Kitchen" }, ShownRooms);
            Assert.Equal("Kitchen", Bear.transform.root.name);
            Assert.NotNull(GameObject.Find("UiController/KitchenTableWindow(Clone)"));
            Assert.Empty(StandInHost.Errors);
        }

        [Fact]
        public void LeavingARoomClosesItsWindowsAndSavesTheGame()
        {
            Start(s =>
            {
                // Hunger 40 plus the one apple, eaten below, gives the saved 60, and the emptied
                // food list shows the apple was used up.
                s.CharacterParams.Hunger.Value = 40;
                s.ItemsParams.FoodParams.AvailableEat.Add(new Eatable { Id = "apple" });
            });
            Game.Run("click Playroom/KitchenDoor");
            // Feeding drags the plate onto the screen point of the bear's mouth slot.
            DragTo(Object.FindObjectOfType<PlateEat>().gameObject, Object.FindObjectOfType<InteractiveSlot.MouthSlot>().transform.position);

            Game.Run("click Kitchen/Door");
            Assert.Equal(new[] { "Playroom" }, ShownRooms);
            Assert.Null(GameObject.Find("UiController/KitchenTableWindow(Clone)"));
            var saved = PlayerPrefsSerializer.Load();
            Assert.Equal(60, saved.CharacterParams.Hunger.Value);
            Assert.Empty(saved.ItemsParams.FoodParams.AvailableEat);
            Assert.Empty(StandInHost.Errors);
        }

        [Fact]
        public void AWindowOverTheRoomEmptiesItUntilItCloses()
        {
            Start();
            Game.Run("click Playroom/KitchenDoor");

            // Tapping the second table item opens a food window, which puts the controller in the
            // Empty state with no room active.
            Click(Object.FindObjectOfType<KitchenTableView>().GetTableItems()[1].Eat.gameObject);
            Assert.Equal(EnviromentEnum.Empty, Rooms.CurrentState);
            Assert.Empty(ShownRooms);
            Game.Run("click UiController/FoodSquareWindow(Clone)/buttonClose");
            Assert.Equal(EnviromentEnum.Kitchen, Rooms.CurrentState);
            Assert.Equal(new[] { "Kitchen" }, ShownRooms);
            Assert.Empty(StandInHost.Errors);
        }

        [Fact]
        public void TheBedroomDoorWorksOnlyWhileTheBearIsUp()
        {
            Start();
            Game.Run("click Playroom/BedroomDoor");
            // The lamp puts the bear to bed, so the door below must leave the player in the
            // bedroom.
            Game.Run("click Bedroom/Lamp/Lamp_1(Clone)");

            Game.Run("click Bedroom/Door");
            Assert.Equal(EnviromentEnum.Bedroom, Rooms.CurrentState);
            // The second lamp tap gets the bear up, and the door works again.
            Game.Run("click Bedroom/Lamp/Lamp_1(Clone)");
            Game.Run("click Bedroom/Door");
            Assert.Equal(EnviromentEnum.Playroom, Rooms.CurrentState);
        }

        [Fact]
        public void TheBathAndTheWashbasinAreSeenThroughTheirOwnCameras()
        {
            Start();
            Game.Run("click Playroom/BathroomDoor");
            var bath = Get<Camera>("BathCamera");
            Assert.False(bath.enabled);

            // The bath is a substate of the bathroom, seen through BathCamera, which Back switches
            // off again.
            Game.Run("click Bathroom/Bathtub");
            Assert.True(bath.enabled);
            Game.Run("click UiController/SubstateBack(Clone)/Back");
            Assert.False(bath.enabled);
            Game.Run("click Bathroom/Washbasin");
            Assert.True(GameObject.Find("WathCamera").GetComponent<Camera>().enabled);
            Assert.Empty(StandInHost.Errors);
        }
    }
}
