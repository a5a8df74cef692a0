/*
 * Checks the dirt and the clothes on Kesha's model, by reading shader floats and by finding
 * clothing objects under his age slot. Saved purity and face values set the visibility at start,
 * and time changes it. Moving to the bedroom swaps his clothes for pajamas.
 */
using Host;
using MyBear.Character.Customization;
using UnityEngine;
using Xunit;

namespace Tests.Character
{
    // How Kesha looks: his dirt and his clothes.
    public class LookTests : CharacterTest
    {
        /// <summary>
        /// Reads one float property from the material of the renderer found at the path.
        /// </summary>
        private static float Dirt(string path, string property)
        {
            return GameHost.Find(path).GetComponent<Renderer>().material.GetFloat(property);
        }

        [Fact]
        public void DirtShowsOnKeshasBodyHeadAndNose()
        {
            // Purity 40 goes with clothes visibility 0.6 on body and head, and brush half 25 with
            // nose dirt 0.5; a minute later these read 0.61 and 0.52, and the pajamas also show
            // 0.61.
            Start(s => { s.CharacterParams.Purity.Value = 40; s.CharacterParams.PurityFace.ValueBrush = 25; });

            Assert.Equal(0.6f, Dirt("Playroom/AgeSlot1/Kesha/KeshaBody(Clone)", "_ClothesVisibility"), 4);
            Assert.Equal(0.6f, Dirt("Playroom/AgeSlot1/Kesha/Head", "_ClothesVisibility"), 4);
            Assert.Equal(0.5f, Dirt("Playroom/AgeSlot1/Kesha/Head", "_Nose_Dirt_Visibility"), 4);
            Game.Run("wait 60");
            Assert.Equal(0.61f, Dirt("Playroom/AgeSlot1/Kesha/KeshaBody(Clone)", "_ClothesVisibility"), 4);
            Assert.Equal(0.52f, Dirt("Playroom/AgeSlot1/Kesha/Head", "_Nose_Dirt_Visibility"), 4);

            GoTo("Bedroom");
            Assert.Equal(0.61f, Dirt("Bedroom/AgeSlot1/Kesha/Pajamas(Clone)", "_ClothesVisibility"), 4);
            Assert.Empty(StandInHost.Errors);
        }

        [Fact]
        public void KeshaWearsHisSavedClothesAndPajamasInBed()
        {
            // A saved Cap is worn and hides the left ear but not the right; in bed, pajamas
            // replace both the cap and the body clothes.
            Start(s => s.ItemsParams.ClothesParams.SetSingleItemId(Categories.Hat, "Cap"));
            Assert.NotNull(GameObject.Find("Playroom/AgeSlot1/Kesha/Cap(Clone)"));
            Assert.Null(GameObject.Find("Playroom/AgeSlot1/Kesha/EarLeft"));
            Assert.NotNull(GameObject.Find("Playroom/AgeSlot1/Kesha/EarRight"));

            GoTo("Bedroom");
            Assert.NotNull(GameObject.Find("Bedroom/AgeSlot1/Kesha/Pajamas(Clone)"));
            Assert.Null(GameObject.Find("Bedroom/AgeSlot1/Kesha/Cap(Clone)"));
            Assert.Null(GameObject.Find("Bedroom/AgeSlot1/Kesha/KeshaBody(Clone)"));
            Assert.Empty(StandInHost.Errors);
        }
    }
}
