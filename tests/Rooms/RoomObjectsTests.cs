/*
 * Drives the started rooms through host commands and checks four kinds of room object: the
 * console's picture timer, the album's display while sticker packs wait, the ball's tap reaction,
 * and bathroom furniture that the spawner re-creates on each visit. Every test begins with
 * RoomTest.Start on a save whose tutorial is done.
 */
using Host;
using MyBear.Spawner;
using UnityEngine;
using Xunit;

namespace Tests.Rooms
{
    // The playroom's console, album and toy, and the room furniture the spawner places.
    public class RoomObjectsTests : RoomTest
    {
        [Fact]
        public void ThePlayroomConsoleShowsItsPicturesInTurn()
        {
            Start();
            var screen = Get<SpriteRenderer>("Playroom/Console/Screen");
            Assert.Equal("ConsoleImages0", screen.sprite.name);

            // At 2.1 s after start the screen has turned to the second picture, and 4 s more bring
            // it back to the first.
            Game.Run("wait 2.1");
            Assert.Equal("ConsoleImages1", screen.sprite.name);
            Game.Run("wait 4");
            Assert.Equal("ConsoleImages0", screen.sprite.name);
            Game.Run("click Playroom/KitchenDoor");
            Game.Run("wait 2");
            Assert.Equal("ConsoleImages0", screen.sprite.name);
            // Back in the playroom, the pictures turn again.
            Game.Run("click Kitchen/Door");
            // This is the same 2.1 s as after start, so the turning is checked to restart from the
            // first picture on return.
            Game.Run("wait 2.1");
            Assert.Equal("ConsoleImages1", screen.sprite.name);
        }

        [Fact]
        public void TheAlbumShowsARotatingPackWhileStickerPacksWait()
        {
            Start(s => s.AlbumParams.AddStickerPacks(2));

            Assert.NotNull(GameObject.Find("Playroom/Album/rootPack/RotatingPack(Clone)"));
            Assert.Null(GameObject.Find("Playroom/Album/rootSticker/RotatingSticker(Clone)"));
            Assert.Empty(StandInHost.Errors);
        }

        [Fact]
        public void TappingTheBallPlaysItsSoundAndEffect()
        {
            Start();

            Game.Run("click Playroom/Ball");
            Assert.Contains("Tap", StandInHost.PlayedSounds);
            Assert.Equal(Animator.StringToHash("Base Layer.Tapped"), Get<Animator>("Playroom/Ball/Fx").GetCurrentAnimatorStateInfo(0).fullPathHash);
            Assert.Empty(StandInHost.Errors);
        }

        [Fact]
        public void RoomFurnitureIsSpawnedByItemIdOnEveryVisit()
        {
            Start();
            Game.Run("click Playroom/BathroomDoor");
            // The reference is held across the bath visit, and Unity's bool test on it turns false
            // once this instance is destroyed.
            var bathtub = GameHost.Find("Bathroom/Bathtub/Bathtub_1(Clone)");

            Game.Run("click Bathroom/Bathtub");
            // The bath view spawns its own prefab for the same item, with Id "Bathtub_1_bath".
            Assert.Equal("Bathtub_1_bath", GameHost.Find("Bath/Bathtub/Bathtub_1_bath(Clone)").GetComponent<SerializableObject>().Id);
            Game.Run("click UiController/SubstateBack(Clone)/Back");
            Assert.False(bathtub);
            Assert.Equal("Bathtub_1", GameHost.Find("Bathroom/Bathtub/Bathtub_1(Clone)").GetComponent<SerializableObject>().Id);
            Assert.Empty(StandInHost.Errors);
        }
    }
}
