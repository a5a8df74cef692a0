using System.Linq;
using Host;
using MyBear.Enums;
using MyBear.Store;
using UnityEngine;
using Xunit;

namespace Tests.Progress
{
    // The wardrobe: opened from the main interface into the customroom; browsing, buying and wearing clothes and
    // the level, album and purchase locks on them.
    public class WardrobeTests : ProgressTest
    {
        /// <summary>
        /// Every control path is appended to this prefix. GameObject.Find on the bare prefix tells
        /// whether the window is open, because it only finds active objects.
        /// </summary>
        private const string Wardrobe = Ui + "CustomizationWindow(Clone)/";

        /// <summary>
        /// The controller is looked up again on each read, so it always reflects the state after
        /// the latest click.
        /// </summary>
        private static MyBear.EnvironmentStateController Rooms
        {
            get { return Any("EnvironmentStateController").GetComponent<MyBear.EnvironmentStateController>(); }
        }

        /// <summary>
        /// This is the shared entry path. It opens the wardrobe and switches to hats, whose first
        /// item is Blue cap (cap_blue); the later tests count NextItem presses from there.
        /// </summary>
        private void OpenHats()
        {
            Game.Run("click " + Ui + "MainInterface(Clone)/Wardrobe");
            Game.Run("click " + Wardrobe + "Hat");
        }

        /// <summary>
        /// Each press moves one item to the right. As the tests show, the hat list runs Blue cap,
        /// cap_red, Crown, Star hat, Beginner's hat, Gold hat.
        /// </summary>
        private void NextItem() { Game.Run("click " + Wardrobe + "buttonRight"); }

        [Fact]
        public void TheWardrobeOpensInTheCustomroomAndClosesBackToTheRoom()
        {
            Start();
            Game.Run("click " + Ui + "MainInterface(Clone)/Wardrobe");
            // Opening the wardrobe moves the scene to the customroom and hides the main interface;
            // closing it must restore both.
            Assert.Equal(EnviromentEnum.Customroom, Rooms.CurrentState);
            Assert.NotNull(GameObject.Find(Wardrobe));
            Assert.False(UiObject("MainInterface(Clone)").activeSelf);

            Game.Run("click " + Wardrobe + "buttonClose");
            Assert.Equal(EnviromentEnum.Playroom, Rooms.CurrentState);
            Assert.True(UiObject("MainInterface(Clone)").activeSelf);
            Assert.Empty(StandInHost.Errors);
        }

        [Fact]
        public void NewClothesAreCountedPerCategoryAndSeenWhenSelected()
        {
            // Seeds two new hats and one new face item, so the category badges should read 2 and
            // 1.
            Start(s =>
            {
                s.ItemsParams.ClothesParams.AddNewItem("cap_blue");
                s.ItemsParams.ClothesParams.AddNewItem("cap_red");
                s.ItemsParams.ClothesParams.AddNewItem("glasses");
            });
            Game.Run("click " + Ui + "MainInterface(Clone)/Wardrobe");
            Assert.Equal("2", TextAt(Wardrobe + "Hat/New/Text"));
            Assert.Equal("1", TextAt(Wardrobe + "Face/New/Text"));

            // Selecting the category shows its first item, which counts as seen, so the hat badge
            // drops from 2 to 1.
            Game.Run("click " + Wardrobe + "Hat");
            Assert.Equal("Blue cap", TextAt(Wardrobe + "textItemName"));
            Assert.Equal("1", TextAt(Wardrobe + "Hat/New/Text"));
            NextItem();
            // Stepping to cap_red sees the last new hat, so the badge is hidden or gone and Find
            // returns null.
            Assert.Null(GameObject.Find(Wardrobe + "Hat/New"));
            Assert.False(Provider.ClothesParams.NewItemsContains("cap_red"));
            Assert.Contains("SFX0046_Wonder", StandInHost.PlayedSounds);
        }

        [Fact]
        public void AFreeItemIsTakenAndWornAndTheWearToggleTakesItOff()
        {
            Start();
            OpenHats();
            // Blue cap costs nothing. Taking it makes it available and wears it at once, so the
            // wear toggle starts on.
            Game.Run("click " + Wardrobe + "buttonFree");
            Assert.Contains("cap_blue", Provider.ClothesParams.AvailableItems);
            Assert.Equal("cap_blue", Provider.ClothesParams.GetSingleItemId(MyBear.Character.Customization.Categories.Hat));
            Assert.True(Find<UnityEngine.UI.Toggle>(Wardrobe + "Wear").isOn);

            // Clicking the toggle turns it off and empties the hat slot.
            Game.Run("click " + Wardrobe + "Wear");
            Assert.Null(Provider.ClothesParams.GetSingleItemId(MyBear.Character.Customization.Categories.Hat));
            Assert.Contains("SFX0069_Wear", StandInHost.PlayedSounds);
            Assert.Empty(StandInHost.Errors);
        }

        [Fact]
        public void AnItemIsBoughtForItsPriceAndAddsItsBonus()
        {
            Start();
            Game.Run("click " + Ui + "MainInterface(Clone)/Wardrobe");
            Game.Run("click " + Wardrobe + "Face");
            // The first face item shows its +2 bonus and price 10. buttonBonus only opens a popup
            // that repeats the bonus, which must be closed before buying.
            Assert.Equal("+2", TextAt(Wardrobe + "textExperienceBonus"));
            Assert.Equal("10", TextAt(Wardrobe + "Price"));
            Game.Run("click " + Wardrobe + "buttonBonus");
            Assert.Equal("2", TextAt(Ui + "ExpBonus(Clone)/Bought"));
            Game.Run("click " + Ui + "ExpBonus(Clone)/buttonClose");

            // Price 10 from the starting 50 soft leaves 40. The bonus of 2 is added, the glasses
            // are worn, and the bonus button disappears once the item is owned.
            Game.Run("click " + Wardrobe + "buttonBuy");
            Assert.Equal(40, Provider.Money.GetMoneyVal(Currencies.Soft));
            Assert.Equal(2, Provider.Experience.Bonus);
            Assert.Equal("glasses", Provider.ClothesParams.GetSingleItemId(MyBear.Character.Customization.Categories.Face));
            Assert.Null(GameObject.Find(Wardrobe + "buttonBonus"));
            Assert.Empty(StandInHost.Errors);
        }

        [Fact]
        public void AnItemAboveThePlayersLevelIsSoldWithTheSkippedLevels()
        {
            // Adds 10 hard currency. With the lock price of 20 shown below, the sale is expected
            // to leave the hard balance at exactly 0.
            Start(s => s.Money.AddMoney(Currencies.Hard, 10));
            OpenHats();
            NextItem();
            NextItem();
            // Two presses from Blue cap reach Crown, which is locked until level 3.
            Assert.Equal("Crown", TextAt(Wardrobe + "textItemName"));
            Assert.Equal("3", TextAt(Wardrobe + "BlockLevel"));
            // The level lock opens a popup that sells the skipped levels instead of the item
            // alone.
            Game.Run("click " + Wardrobe + "buttonLevelBlocked");
            Assert.Equal("20", TextAt(Ui + "LevelBlock(Clone)/Price"));
            Game.Run("click " + Ui + "LevelBlock(Clone)/button");

            Assert.Equal(0, Provider.Money.GetMoneyVal(Currencies.Hard));
            Assert.Contains("hat_crown", Provider.ClothesParams.AvailableItems);
            Assert.Empty(StandInHost.Errors);
        }

        [Fact]
        public void AnItemOfTheBeginnerPackIsOfferedAndStaysLockedWhileUnpaid()
        {
            Start();
            OpenHats();
            NextItem();
            NextItem();
            NextItem();
            NextItem();
            Assert.Equal("Beginner's hat", TextAt(Wardrobe + "textItemName"));
            // For a pack item, the purchase lock takes the place of the buy button.
            Assert.NotNull(GameObject.Find(Wardrobe + "buttonPurchseBlocked"));
            Assert.Null(GameObject.Find(Wardrobe + "buttonBuy"));
        }

        [Fact]
        public void AnAlbumRewardIsLockedUntilItsImageIsCompleteAndItsLockOpensTheAlbumThere()
        {
            Start();
            OpenHats();
            NextItem();
            NextItem();
            NextItem();
            Assert.Equal("Star hat", TextAt(Wardrobe + "textItemName"));
            // Star hat is an album reward, so sticker slot buttons replace the buy button while
            // its image is incomplete.
            Assert.NotNull(GameObject.Find(Wardrobe + "buttonsStickers0"));
            Assert.Null(GameObject.Find(Wardrobe + "buttonBuy"));

            Game.Run("click " + Wardrobe + "buttonStickersBlocked");
            // Only non-empty texts are compared, so the popup must name exactly slots 1 and 2.
            Assert.Equal(new[] { "1", "2" }, GameHost.Find(Ui + "AlbumBlockSlots(Clone)/Image").GetComponentsInChildren<UnityEngine.UI.Text>()
                .Select(t => t.text).Where(t => t.Length > 0));
            // Opening the album from the lock closes the wardrobe, records Playroom as the
            // previous state, and shows page 1 of 2.
            Game.Run("click " + Ui + "AlbumBlockSlots(Clone)/buttonOpenAlbum");
            Assert.Null(GameObject.Find(Wardrobe));
            Assert.Equal(EnviromentEnum.Playroom, Rooms.PreviousState);
            Assert.Equal("1/2", TextAt(Ui + "AlbumView(Clone)/textPageIndex"));
            Assert.Empty(StandInHost.Errors);
        }

        [Fact]
        public void ABlockRewardNamesItsPagesAndAnImageRewardIsSoldOnceTheImageIsComplete()
        {
            // Each sticker is added as new and then moved into the album, which completes the
            // image that Star hat needs.
            Start(s =>
            {
                foreach (var id in new[] { "st1", "st2" })
                {
                    s.AlbumParams.AddNewSticker(id);
                    s.AlbumParams.MoveStickerToAlbum(id);
                }
            });
            OpenHats();
            // Five presses from Blue cap reach Gold hat.
            for (var i = 0; i < 5; i++) NextItem();
            Assert.Equal("Gold hat", TextAt(Wardrobe + "textItemName"));
            Game.Run("click " + Wardrobe + "buttonStickersBlocked");
            // Gold hat's lock names a range of album pages instead of single slots.
            Assert.Equal("1-2", TextAt(Ui + "AlbumBlockPages(Clone)/Text"));
            Game.Run("click " + Ui + "AlbumBlockPages(Clone)/buttonClose");

            // Two steps left return to Star hat. Its image is now complete, so it shows price 10
            // and no sticker lock.
            Game.Run("click " + Wardrobe + "buttonLeft");
            Game.Run("click " + Wardrobe + "buttonLeft");
            Assert.Equal("Star hat", TextAt(Wardrobe + "textItemName"));
            Assert.Equal("10", TextAt(Wardrobe + "Price"));
            Assert.Null(GameObject.Find(Wardrobe + "buttonStickersBlocked"));
            Assert.Empty(StandInHost.Errors);
        }
    }
}
