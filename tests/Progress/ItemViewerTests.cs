/*
 * Drives the game to level 2's reward window through the map and checks its rows: their labels,
 * the category icon beside clothes and room items, and where a click on a row leads. Each test
 * starts a fresh save with Start and gets the rows from OpenLevel2Rewards. It then reads the scene
 * by object paths, so the asserts depend on the prefab names and on the row order the window
 * builds.
 */
using System.Linq;
using Host;
using MyBear.Enums;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Progress
{
    // Items shown elsewhere: the rows of a level's reward window name each item with its category icon, and open it in
    // its room's upgrade window or in the wardrobe.
    public class ItemViewerTests : ProgressTest
    {
        private const string LevelWindow = Ui + "GetLevelWindow(Clone)/";

        /// <summary>
        /// Clicks the HUD level button, then the L2 button on the map. It returns the children of
        /// the window's Root in sibling order, so index 0 is the first row shown.
        /// </summary>
        private Transform[] OpenLevel2Rewards()
        {
            Game.Run("click " + Ui + "MainInterface(Clone)/Level");
            Game.Run("click " + Ui + "Map(Clone)/L2");
            return GameHost.Find(LevelWindow + "Root").transform.Cast<Transform>().ToArray();
        }

        [Fact]
        public void RewardRowsNameTheirItemsWithTheirCategoryIcons()
        {
            Start();
            var rows = OpenLevel2Rewards();
            var icons = Any("ConfigProvider").GetComponent<MyBear.UI.ConfigProviderProxy>().ConfigProvider.CustomizationIconConfig.Icons;

            // The four rows come in this order, which is why rows[2] is the hat and rows[3] the
            // floor in the asserts below and in the click tests.
            Assert.Equal(new[] { "1 sticker pack", "Bakery", "Red cap", "Carpet floor" }, rows.Select(r => r.Find("text").GetComponent<Text>().text));
            Assert.Same(icons[(int)MyBear.ItemViewers.Categories.Hat], rows[2].Find("image").GetComponent<Image>().sprite);
            Assert.Same(icons[(int)MyBear.ItemViewers.Categories.Floor], rows[3].Find("image").GetComponent<Image>().sprite);
        }

        [Fact]
        public void ARoomItemRowOpensItsRoomsUpgradeWindowOnIt()
        {
            Start();
            var rows = OpenLevel2Rewards();
            // Row 3 is the carpet floor. The click must also close the level window and the map,
            // and the upgrade window shows the item's lock level 2 while the room previews the
            // carpet.
            StandInHost.Click(rows[3].gameObject);
            Game.Run("frames 2");

            Assert.Null(GameObject.Find(LevelWindow));
            Assert.Null(GameObject.Find(Ui + "Map(Clone)"));
            Assert.Equal("Carpet floor", TextAt(Ui + "PlayRoomUpgradeUi(Clone)/DescriptionText"));
            Assert.Equal("2", TextAt(Ui + "PlayRoomUpgradeUi(Clone)/Lock/Text"));
            Assert.NotNull(GameObject.Find("Playroom/Floor/floor_carpet(Clone)"));
            Game.Run("click " + Ui + "PlayRoomUpgradeUi(Clone)/buttonClose");
            Assert.True(UiObject("MainInterface(Clone)").activeSelf);
            Assert.Empty(StandInHost.Errors);
        }

        [Fact]
        public void AClothesRowOpensTheWardrobeOnIt()
        {
            Start();
            var rows = OpenLevel2Rewards();
            // Row 2 is the red cap. The wardrobe opens in the custom room, and closing it brings
            // the scene back to the playroom.
            StandInHost.Click(rows[2].gameObject);
            Game.Run("frames 2");

            Assert.Equal(EnviromentEnum.Customroom, Any("EnvironmentStateController").GetComponent<MyBear.EnvironmentStateController>().CurrentState);
            Assert.Equal("Red cap", TextAt(Ui + "CustomizationWindow(Clone)/textItemName"));
            Game.Run("click " + Ui + "CustomizationWindow(Clone)/buttonClose");
            Assert.Equal(EnviromentEnum.Playroom, Any("EnvironmentStateController").GetComponent<MyBear.EnvironmentStateController>().CurrentState);
            Assert.Empty(StandInHost.Errors);
        }
    }
}
