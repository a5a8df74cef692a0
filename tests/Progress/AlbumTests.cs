/*
 * Opens the album from the playroom on saves set up through AlbumParams and checks what its
 * windows show and what they write back to the state. Stickers start either pasted, since InAlbum
 * adds each one and moves it into the album at once, or in the hand, from where DragHandSticker
 * drops them on their slots. Packs, whether given or bought, are opened in the pack window and
 * turned card by card. Rewards are checked as they land: money in Provider's wallet, items as new
 * clothes or upgrades, and windows shown in the order page reward, then block reward. The store,
 * the contents list, free and complete slots, and a restart of the host on the same data folder
 * are tested last.
 */
using System.Linq;
using Host;
using MyBear.Album;
using MyBear.Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Progress
{
    // The sticker album: its pages, packs, pasting stickers, the store, the contents and the rewards of pages and blocks.
    public class AlbumTests : ProgressTest
    {
        private const string Album = Ui + "AlbumView(Clone)/";

        private static AlbumParams Params { get { return State.AlbumParams; } }

        /// <summary>
        /// Each id is added as a new sticker and then moved into the album, so it starts out pasted
        /// and not in the hand.
        /// </summary>
        private static void InAlbum(MyBear.GameState.GameState s, params string[] ids)
        {
            foreach (var id in ids)
            {
                s.AlbumParams.AddNewSticker(id);
                s.AlbumParams.MoveStickerToAlbum(id);
            }
        }

        private void OpenAlbum() { Game.Run("click Playroom/Album"); }

        private void Next() { Game.Run("click " + Album + "Scroll/buttonNext"); Game.Run("wait 1"); }

        // Drags the hand sticker by the given share of the way to its slot.
        private void DragHandSticker(float share)
        {
            var sticker = GameHost.Find(Album + "Hand/HandSticker(Clone)");
            var id = sticker.GetComponent<MyBear.UI.View.Album.HandSticker>().Slot.Id;
            var slot = Object.FindObjectsOfType<MyBear.UI.View.Album.AlbumSlot>().First(s => s.Slot.Id == id);
            // The drag vector is the slot's screen point minus the sticker's, scaled by share: 1
            // ends on the slot, while 0.3 stops less than a third of the way there.
            StandInHost.Drag(sticker, (StandInHost.ScreenPoint(slot.gameObject) - StandInHost.ScreenPoint(sticker)) * share);
            Game.Run("wait 1");
        }

        [Fact]
        public void TheAlbumShowsTheCompleteBlocksThenTheOpenOneAndItsRewardPage()
        {
            // The tests below place st1 and st2 in one image and st4 and st5 on the second page,
            // so with st1 to st5 pasted the first block is complete.
            Start(s => InAlbum(s, "st1", "st2", "st3", "st4", "st5"));
            OpenAlbum();
            Assert.Equal("1/3", TextAt(Album + "textPageIndex"));
            Assert.True(GameHost.Find(Album + "rewardReceived").activeSelf);

            Next();
            Next();
            Assert.Equal("3/3", TextAt(Album + "textPageIndex"));
            Assert.Equal("+20", TextAt(Album + "rewardTextMoney"));
            // SelectedPageIndex counts from 0, so 2 is the page shown as 3/3.
            Assert.Equal(2, Params.SelectedPageIndex);
            Next();
            // After the last numbered page comes the block's reward page, marked by a star instead
            // of a number; one more Next wraps back to 1/3.
            Assert.Null(GameObject.Find(Album + "textPageIndex"));
            Assert.NotNull(GameObject.Find(Album + "starPageIndex"));
            Next();
            Assert.Equal("1/3", TextAt(Album + "textPageIndex"));
            Assert.Empty(StandInHost.Errors);
        }

        [Fact]
        public void AStickerDroppedOnItsSlotIsPastedAndOneDroppedShortGoesBack()
        {
            Start(s => s.AlbumParams.AddNewSticker("st3"));
            OpenAlbum();
            // A drop at 0.3 of the way misses the slot, so the sticker stays in the hand and the
            // card-in sound plays; the full drag then pastes it.
            DragHandSticker(0.3f);
            Assert.True(Params.HasStickerHand("st3"));
            Assert.Contains("SFX0049_CardIn", StandInHost.PlayedSounds);

            DragHandSticker(1);
            Assert.True(Params.HasStickerAlbum("st3"));
            Assert.False(Params.HasStickerHand("st3"));
            Assert.Contains("SFX0050_StickerReady", StandInHost.PlayedSounds);
            Assert.Null(GameObject.Find(Album + "Hand/HandSticker(Clone)"));
            Assert.Empty(StandInHost.Errors);
        }

        [Fact]
        public void AStickerLyingStraightInTheHandGoesBackAndCanBeDraggedAgain()
        {
            Start(s => s.AlbumParams.AddNewSticker("st3"));
            OpenAlbum();
            // The vertical hand-sticker prefab is read from the view's private field and turned
            // straight. Closing and reopening the album makes the hand sticker appear again after
            // that change.
            var prefab = (MyBear.UI.View.Album.HandSticker)typeof(MyBear.UI.View.Album.AlbumView)
                .GetField("_prefabHandStickerVertical", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .GetValue(Find<MyBear.UI.View.Album.AlbumView>(Ui + "AlbumView(Clone)"));
            prefab.transform.rotation = Quaternion.identity;
            Game.Run("click " + Album + "buttonClose");
            OpenAlbum();

            DragHandSticker(0.3f);
            DragHandSticker(1);
            Assert.True(Params.HasStickerAlbum("st3"));
        }

        [Fact]
        public void CompletingAnImageGivesItsItemAndShowsIt()
        {
            // st1 is pasted and st2 is in the hand, so pasting st2 completes the image that gives
            // the star hat.
            Start(s => { InAlbum(s, "st1"); s.AlbumParams.AddNewSticker("st2"); });
            OpenAlbum();
            DragHandSticker(1);

            Assert.True(Provider.ClothesParams.NewItemsContains("hat_star"));
            Assert.Contains("SFX0051_Confetti", StandInHost.PlayedSounds);
            Assert.Equal("Star hat", TextAt(Ui + "AlbumImageReward(Clone)/textItemName"));
            Game.Run("click " + Ui + "AlbumImageReward(Clone)/buttonGetReward");
            // Taking the reward closes the album and opens the customization window.
            Assert.Null(GameObject.Find(Album));
            Assert.NotNull(GameObject.Find(Ui + "CustomizationWindow(Clone)"));
            Assert.Empty(StandInHost.Errors);
        }

        [Fact]
        public void CompletingAPagePaysItsMoneyAndCompletingABlockShowsItsRewardsAndOpensTheNextBlock()
        {
            // Four stickers of the first block are pasted, st5 is in the hand and the second page
            // is selected, so one drop completes both the page and the block.
            Start(s => { InAlbum(s, "st1", "st2", "st3", "st4"); s.AlbumParams.AddNewSticker("st5"); s.AlbumParams.SelectedPageIndex = 1; });
            OpenAlbum();
            DragHandSticker(1);

            // The page pays 2 hard on top of the save's 10, and the block marks both of its items
            // as new at once, before any reward window is closed.
            Assert.Equal(12, Provider.Money.GetMoneyVal(Currencies.Hard));
            Assert.True(State.UpgradeParams.NewItemContains("window_star"));
            Assert.True(Provider.ClothesParams.NewItemsContains("hat_gold"));
            Assert.Contains(StandInHost.AnalyticsEvents, e => e.Name == "ALBUM_End_Block");
            Game.Run("wait 1");
            // The page reward window appears after the wait and has to be closed before the block
            // reward window comes up.
            Assert.Equal("+2", TextAt(Ui + "PageReward(Clone)/textMoney"));
            Assert.True(GameHost.Find(Ui + "PageReward(Clone)/iconHard").activeSelf);

            Game.Run("click " + Ui + "PageReward(Clone)/buttonClose");
            Assert.Equal("1", TextAt(Ui + "BlockReward(Clone)/NewPages"));
            Assert.Equal(new[] { "Gold hat", "Star window" }, GameHost.Find(Ui + "BlockReward(Clone)/Items").GetComponentsInChildren<MyBear.UI.View.RewardItemView>()
                .Select(v => v.transform.Find("textItemName").GetComponent<Text>().text));
            Game.Run("click " + Ui + "BlockReward(Clone)/buttonClose");
            Assert.Equal("2/3", TextAt(Album + "textPageIndex"));
            Assert.Empty(StandInHost.Errors);
        }

        private const string Pack = Ui + "GetStickerPack(Clone)/";

        // Taps the card that can be tapped: once to turn it, once more to put it away.
        private void TurnAndHideCards(int count)
        {
            for (var i = 0; i < count; i++)
            {
                // Only one card at a time has its button enabled, so the card is looked up afresh
                // each round after the previous one has been put away.
                var card = GameHost.Find(Pack).GetComponentsInChildren<Button>().First(b => b.enabled && b.name == "TurningSticker(Clone)").gameObject;
                StandInHost.Click(card);
                Game.Run("frames 2");
                StandInHost.Click(card);
                Game.Run("wait 1");
            }
        }

        [Fact]
        public void OpeningAPackDrawsItsStickersIntoTheHandCardByCard()
        {
            Start(s => s.AlbumParams.AddStickerPacks(1));
            OpenAlbum();
            Game.Run("click " + Album + "buttonStickerPack");
            Game.Run("click " + Pack + "buttonPack");

            // Pressing the pack button spends the pack at once and lays out its three cards, of
            // which only one can be tapped.
            Assert.Equal(0, Params.StickerPackCount);
            Assert.Equal("X3", TextAt(Pack + "textStickersCount"));
            Assert.Equal(1, GameHost.Find(Pack).GetComponentsInChildren<Button>().Count(b => b.enabled && b.name == "TurningSticker(Clone)"));
            TurnAndHideCards(3);

            Assert.Equal(3, StandInHost.PlayedSounds.Count(x => x == "SFX0064_CardOpen"));
            Assert.Null(GameObject.Find(Pack));
            // Once all three cards are put away the hand holds stickers, and none of them counts
            // as new any more.
            Assert.True(Params.StickerHandCount > 0);
            Assert.NotNull(GameObject.Find(Album + "Hand/HandSticker(Clone)"));
            Assert.False(Params.HasNewStickers);
            // The pack button, pulsing while the hand was empty, stops at its own size.
            Assert.Equal(Vector3.one, GameHost.Find(Album + "buttonStickerPack").transform.localScale);
            Assert.Empty(StandInHost.Errors);
        }

        [Fact]
        public void ADuplicateCardShowsAndPaysItsReward()
        {
            // With st1 to st6 pasted and two packs given, the cards drawn here can be duplicates
            // of pasted stickers.
            Start(s => { InAlbum(s, "st1", "st2", "st3", "st4", "st5", "st6"); s.AlbumParams.AddStickerPacks(2); });
            OpenAlbum();
            Game.Run("click " + Album + "buttonStickerPack");
            Game.Run("click " + Pack + "buttonPack");
            // Opening the pack already pays out before any card is turned: the save's 50 soft plus
            // three rewards of 5 to 20 each gives 65 to 110.
            Assert.InRange(Provider.Money.GetMoneyVal(Currencies.Soft), 50 + 3 * 5, 50 + 3 * 20);
            TurnAndHideCards(1);

            Assert.Contains("SFX0052_Fireworks", StandInHost.PlayedSounds);
            // After one card has been put away, two cards are left in the window.
            Assert.Equal(2, GameHost.Find(Pack).GetComponentsInChildren<Button>().Count(b => b.name == "TurningSticker(Clone)"));
            TurnAndHideCards(2);
            // With its cards put away, the window offers the second pack again, and the hand stays
            // empty because every card was a duplicate.
            Assert.NotNull(GameObject.Find(Pack + "buttonPack"));
            Assert.Equal(1, Params.StickerPackCount);
            Assert.Equal(0, Params.StickerHandCount);
            Assert.Empty(StandInHost.Errors);
        }

        private const string Store = Ui + "StickerStoreView(Clone)/";

        [Fact]
        public void ThePackStoreSellsPacksForHardAndClosesWithItsThanks()
        {
            Start();
            OpenAlbum();
            Game.Run("click " + Album + "Deck");
            // Pack3 sells 9 stickers for 12 hard at a 20% discount, while Pack1 has no discount
            // object.
            Assert.Equal("12", TextAt(Store + "Pack3/TextPrice"));
            Assert.Equal("20%", TextAt(Store + "Pack3/TextDiscount"));
            Assert.Equal("9", TextAt(Store + "Pack3/TextStickerCount"));
            Assert.Null(GameObject.Find(Store + "Pack1/DiscountObj"));

            Game.Run("click " + Store + "Pack1/ButtonBuy");
            // Pack1 costs 5 of the 10 hard and adds one pack, which is shown as 1 in the bought
            // window and then on the album's pack counter.
            Assert.Equal(5, Provider.Money.GetMoneyVal(Currencies.Hard));
            Assert.Equal(1, Params.StickerPackCount);
            Assert.Equal("1", TextAt(Ui + "StickerPackBoughtView(Clone)/textNumber"));
            Game.Run("click " + Ui + "StickerPackBoughtView(Clone)/buttonClose");
            Assert.Null(GameObject.Find(Store));
            Assert.Equal("1", TextAt(Album + "textPackCount"));
            // The spend is logged as Hard_Spend with a parameter named after the pack that was
            // bought.
            Assert.Contains(StandInHost.AnalyticsEvents, e => e.Name == "Hard_Spend" && e.Parameters.ContainsKey("Hard_Spend_StickerPack1"));
            Assert.Empty(StandInHost.Errors);
        }

        [Fact]
        public void TheSingleStickerHintsItsImageRewardIsRevealedOnBuyingAndSoldOnceATimer()
        {
            // st2 is the only sticker of the first block that is not pasted, so the single sticker
            // offers it and hints at the star hat its image gives.
            Start(s => InAlbum(s, "st1", "st3", "st4", "st5"));
            OpenAlbum();
            Game.Run("click " + Album + "Deck");
            Assert.Equal("Star hat", TextAt(Store + "Single/TextReward"));

            Game.Run("click " + Store + "Single/ButtonBuy");
            // It costs 3 hard and goes straight into the hand. The offer then becomes unavailable,
            // and the store swaps the single's left canvas group for the center one.
            Assert.Equal(7, Provider.Money.GetMoneyVal(Currencies.Hard));
            Assert.True(Params.HasStickerHand("st2"));
            Assert.False(Params.IsSingleStickerAvailable);
            Game.Run("wait 0.5");
            Assert.NotNull(GameObject.Find(Store + "Single/canvasGroupCenter"));
            Assert.Null(GameObject.Find(Store + "Single/canvasGroupLeft"));
            // The bought sticker is shown on its own card: the first click turns it and shows its
            // uncommon label, and the second puts it away.
            Game.Run("click " + Ui + "GetSticker(Clone)/Root/TurningSticker(Clone)");
            Game.Run("frames 2");
            Assert.True(GameHost.Find(Ui + "GetSticker(Clone)/textUncommon").activeSelf);
            Game.Run("click " + Ui + "GetSticker(Clone)/Root/TurningSticker(Clone)");
            Game.Run("wait 1");
            Assert.Null(GameObject.Find(Ui + "GetSticker(Clone)"));

            Game.Run("click " + Store + "Single/ButtonBuy");
            // A second press while the offer is unavailable spends nothing.
            Assert.Equal(7, Provider.Money.GetMoneyVal(Currencies.Hard));
            Assert.Empty(StandInHost.Errors);
        }

        private const string Contents = Ui + "AlbumContents(Clone)/";

        [Fact]
        public void TheContentsListOpenLockedAndRewardPagesAndOpenTheChosenOne()
        {
            Start();
            OpenAlbum();
            Game.Run("click " + Album + "buttonContents");
            var pages = GameHost.Find(Contents + "Grid").transform.Cast<Transform>().ToList();
            // There are four entries: pages 1 and 2, the reward page with no number and its reward
            // mark, and page 3, the only locked one.
            Assert.Equal(new[] { "1", "2", "", "3" }, pages.Select(p => p.Find("textNumber").GetComponent<Text>().text));
            Assert.Equal(new[] { false, false, false, true }, pages.Select(p => p.Find("lock").gameObject.activeSelf));
            Assert.True(pages[2].Find("reward").gameObject.activeSelf);
            Assert.Equal("1/3", TextAt(Contents + "textNumber"));
            // The contents window's own counter wraps from 1/3 to 3/3 on the left arrow.
            Game.Run("click " + Contents + "buttonArrowLeft");
            Assert.Equal("3/3", TextAt(Contents + "textNumber"));

            // Clicking the second entry closes the contents and opens that page in the album.
            StandInHost.Click(pages[1].gameObject);
            Game.Run("wait 1");
            Assert.Null(GameObject.Find(Contents));
            Assert.Equal("2/2", TextAt(Album + "textPageIndex"));
            Assert.Empty(StandInHost.Errors);
        }

        [Fact]
        public void ThePageRewardButtonPreviewsTheMoneyOfAnIncompletePage()
        {
            Start();
            OpenAlbum();
            Game.Run("click " + Album + "rewardButton");
            // An incomplete page's reward can be previewed: 10 soft, with only the soft icon
            // shown.
            Assert.Equal("+10", TextAt(Ui + "PageRewardPreshow(Clone)/textMoney"));
            Assert.True(GameHost.Find(Ui + "PageRewardPreshow(Clone)/iconSoft").activeSelf);
            Assert.Null(GameObject.Find(Ui + "PageRewardPreshow(Clone)/iconHard"));
        }

        [Fact]
        public void AFreeSlotRevealsItsNumberForAWhileAndACompleteImageOpensFullScreen()
        {
            Start(s => InAlbum(s, "st1", "st2"));
            OpenAlbum();
            var slots = Object.FindObjectsOfType<MyBear.UI.View.Album.AlbumSlot>();
            var free = slots.First(x => x.Slot.Id == "st3").gameObject;
            var number = free.transform.Find("Number").GetComponent<Text>();
            // A free slot keeps its number fully transparent. A click fades it in within 0.6 s,
            // and 1.5 s later the number is turned off.
            Assert.Equal("3", number.text);
            Assert.Equal(0, number.color.a);
            StandInHost.Click(free);
            Game.Run("wait 0.6");
            Assert.Equal(1, number.color.a);
            Game.Run("wait 1.5");
            Assert.False(number.gameObject.activeSelf);

            StandInHost.Click(slots.First(x => x.Slot.Id == "st1").gameObject);
            Game.Run("wait 0.5");
            // With st1 and st2 pasted the image is complete, so it opens full screen with both
            // stickers as children of its image, and a click on the background closes only that
            // window.
            Assert.Equal(2, GameHost.Find(Ui + "FullScreenAlbumImageWindow(Clone)/Image").transform.childCount);
            Game.Run("click " + Ui + "FullScreenAlbumImageWindow(Clone)/Background");
            Game.Run("wait 0.5");
            Assert.Null(GameObject.Find(Ui + "FullScreenAlbumImageWindow(Clone)"));
            Assert.NotNull(GameObject.Find(Album));
            Assert.Empty(StandInHost.Errors);
        }

        [Fact]
        public void AnImageWithARewardMarksItsLastFreeSlotAndPastedSlotsShowTheirStickers()
        {
            Start(s => InAlbum(s, "st4"));
            OpenAlbum();
            // st4 and st5 are on the second page; with st4 pasted, st5 is the image's last free
            // slot and carries the reward mark.
            Next();
            var slots = Object.FindObjectsOfType<MyBear.UI.View.Album.AlbumSlot>();
            var pasted = slots.First(x => x.Slot.Id == "st4");
            var free = slots.First(x => x.Slot.Id == "st5");
            Assert.True(pasted.Pasted);
            Assert.True(pasted.StickerImage.gameObject.activeSelf);
            Assert.False(pasted.transform.Find("reward").gameObject.activeSelf);
            Assert.True(free.transform.Find("reward").gameObject.activeSelf);
            Assert.Equal("5", free.transform.Find("Number").GetComponent<Text>().text);
        }

        [Fact]
        public void StickersAndPacksAreKeptOverARestart()
        {
            Start(s => s.AlbumParams.AddStickerPacks(1));
            OpenAlbum();
            Game.Run("click " + Album + "buttonStickerPack");
            Game.Run("click " + Pack + "buttonPack");
            // The hand count is read right after the pack is opened, before any card is turned,
            // and it must be the same after a quit and a new host on the same data folder.
            var hand = Params.StickerHandCount;
            Game.Run("quit");

            Game = new GameHost(StandInHost.PersistentDataPath).PastSplash();
            Game.Run("frames 60");
            Assert.Equal(0, Params.StickerPackCount);
            Assert.Equal(hand, Params.StickerHandCount);
            Assert.Empty(StandInHost.Errors);
        }
    }
}
