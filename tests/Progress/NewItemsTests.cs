/*
 * Seeds the save with two new clothes, one new room item and one new sticker, then follows the
 * badges as the player views them. The main counter starts at 4, the sum of all three kinds, while
 * the wardrobe button shows only its 2 clothes.
 */
using Xunit;

namespace Tests.Progress
{
    // New-item badges: the main interface counts every new thing (stickers in hand, clothes, room items), the wardrobe
    // button its new clothes; both follow the player looking at them.
    public class NewItemsTests : ProgressTest
    {
        [Fact]
        public void BadgesCountNewThingsAndGoDownAsTheyAreSeen()
        {
            Start(s =>
            {
                s.ItemsParams.ClothesParams.AddNewItem("cap_blue");
                s.ItemsParams.ClothesParams.AddNewItem("cap_red");
                s.UpgradeParams.AddNewItem("window_blue");
                s.AlbumParams.AddNewSticker("st1");
            });
            Assert.Equal("4", TextAt(Ui + "MainInterface(Clone)/NewItems/Counter/Text"));
            Assert.Equal("2", TextAt(Ui + "MainInterface(Clone)/Wardrobe/New/Counter/Text"));

            Game.Run("click Playroom/UpgradeButton");
            // Opening the Window category marks the blue window as new. Moving off it with Next
            // clears the mark, and the main counter drops to 3.
            Game.Run("click " + Ui + "PlayRoomUpgradeUi(Clone)/Window");
            Assert.Equal("1", TextAt(Ui + "PlayRoomUpgradeUi(Clone)/Window/New/Text"));
            Game.Run("click " + Ui + "PlayRoomUpgradeUi(Clone)/buttonNext");
            Assert.Null(UnityEngine.GameObject.Find(Ui + "PlayRoomUpgradeUi(Clone)/Window/New"));
            Game.Run("click " + Ui + "PlayRoomUpgradeUi(Clone)/buttonClose");
            Assert.Equal("3", TextAt(Ui + "MainInterface(Clone)/NewItems/Counter/Text"));

            Game.Run("click " + Ui + "MainInterface(Clone)/Wardrobe");
            // The hat category shows one cap and buttonRight the other, so both new clothes are
            // seen. The wardrobe badge then disappears and only the sticker is left in the main
            // count.
            Game.Run("click " + Ui + "CustomizationWindow(Clone)/Hat");
            Game.Run("click " + Ui + "CustomizationWindow(Clone)/buttonRight");
            Game.Run("click " + Ui + "CustomizationWindow(Clone)/buttonClose");
            Assert.Null(UnityEngine.GameObject.Find(Ui + "MainInterface(Clone)/Wardrobe/New/Counter"));
            Assert.Equal("1", TextAt(Ui + "MainInterface(Clone)/NewItems/Counter/Text"));
            Assert.Empty(UnityEngine.StandInHost.Errors);
        }
    }
}
