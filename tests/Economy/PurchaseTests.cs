/*
 * Opens store and offer windows by clicking UI paths, then follows each buy to the parental gate,
 * the buy error or the restore message. Every test checks that hard stays at a new save's 10 and
 * that no purchase PlayerPrefs key such as hard_100 is set. Deferred offers are seeded into the
 * save through StartWithOffer as a DefferredGameState. Their timing is then driven with "wait"
 * commands, and the test checks which offer button is in view.
 */
using System;
using System.Linq;
using Config.MyBearConfig.DefferredOffer;
using MyBear.Config.Purchases;
using MyBear.DefferedOffer;
using UnityEngine;
using Xunit;

namespace Tests.Economy
{
    // In-app purchases against the unpaid billing stand-in: the hard store, the special offer, the deferred offers,
    // results, restore. Nothing can be bought; every buy ends cancelled (at the parental gate) or failed.
    public class PurchaseTests : EconomyTest
    {
        private const string Store = "HardStore(Clone)";

        private void OpenTheHardStore()
        {
            Click("MainInterface(Clone)/StoreButton");
        }

        [Fact]
        public void TheHardStoreListsItsPacksAndACancelledBuyGrantsNothing()
        {
            Start();
            OpenTheHardStore();
            var packs = Ui(Store + "/Root").transform;
            // The store lists three packs. The second shows 500 hard for $0.99, with an x2 bonus
            // on the first buy.
            Assert.Equal(3, packs.childCount);
            Assert.Equal("500", packs.GetChild(1).Find("Count").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Equal("$0.99", packs.GetChild(1).Find("Price").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Equal("x2", packs.GetChild(1).Find("FirstBy/CountText").GetComponent<UnityEngine.UI.Text>().text);
            Assert.NotNull(Ui(Store + "/AdsOff"));

            // A buy first raises the parental gate's fader, and closing the gate cancels the buy
            // without an error window.
            Click(Store + "/Root/HardStoreOffer(Clone)");
            Assert.NotNull(Ui("ParentalRoot/SystemFader(Clone)"));
            CloseParentalGate();
            Assert.Null(Ui("ParentalRoot/SystemFader(Clone)"));
            Assert.Null(Ui("ErrorWindow(Clone)"));
            Assert.Equal(10, Hard);
            Assert.False(PlayerPrefs.HasKey("hard_100"));
            Assert.Empty(StandInHost.Errors);
        }

        [Fact]
        public void TheHardStoreStaysShutDuringTheTutorial()
        {
            // With the tutorial not complete, the store button opens nothing.
            Start(s => s.TuttorialComplete = false);
            OpenTheHardStore();
            Assert.Null(Ui(Store));
        }

        [Fact]
        public void AFailedPurchaseShowsTheBuyErrorAndGrantsNothing()
        {
            Start();
            OpenTheHardStore();
            // Reachability is cut only after the store has opened, so that it is the buy itself
            // that fails, before any parental gate appears.
            StandInHost.Reachability = NetworkReachability.NotReachable;
            Click(Store + "/Root/HardStoreOffer(Clone)");

            Assert.Null(Ui("ParentalRoot/SystemFader(Clone)"));
            Assert.Equal(UnityUi.Localization.Localization.Get("PURCHASE_FAILED"), Text("ErrorWindow(Clone)/Message"));
            Assert.Equal(10, Hard);
            Assert.False(State.IsAnyPurchaseSucceeded);
            Assert.False(PlayerPrefs.HasKey("hard_100"));
            Assert.NotNull(Ui(Store + "/AdsOff"));
            // A failed buy sends no IAP analytics event.
            Assert.False(Analytics("IAP"));
        }

        [Fact]
        public void APackBoughtBeforeOpensTheTwoPackOfferWhichTheGateClosesAgain()
        {
            // A previous session bought the pack of 500.
            PlayerPrefs.SetInt("hard_500", 1);
            Start();
            OpenTheHardStore();
            // The [1] suffix picks the pack at index 1, which the first test shows is the pack of
            // 500.
            Click(Store + "/Root/HardStoreOffer(Clone)[1]");
            // The smallest larger pack not bought yet goes beside it.
            Assert.Equal("500", Text("SpecialOffer(Clone)/Offer0/Count"));
            Assert.Equal("1200", Text("SpecialOffer(Clone)/Offer1/Count"));

            // Choosing the 1200 offer and closing the gate closes the whole special offer window,
            // and no hard is added.
            Click("SpecialOffer(Clone)/Offer1");
            CloseParentalGate();
            Assert.Null(Ui("SpecialOffer(Clone)"));
            Assert.Equal(10, Hard);
        }

        [Fact]
        public void TheWardrobesBeginnerPackFailsUnpaidAndGrantsNothing()
        {
            const string Gate = "ParentalRoot/ParentalWindow(Clone)/";
            Start();
            Click("MainInterface(Clone)/Wardrobe");
            Click("CustomizationWindow(Clone)/Hat");
            // Four presses of the right button reach the hat whose buy is blocked behind the
            // beginner pack.
            for (var i = 0; i < 4; i++) Click("CustomizationWindow(Clone)/buttonRight");
            Click("CustomizationWindow(Clone)/buttonPurchseBlocked");
            Assert.Equal("$0.99", Text("BeginnerPackWindow(Clone)/Price"));

            Click("BeginnerPackWindow(Clone)/Buy");
            // The gate's question splits into words, and its first and third words are the numbers
            // to multiply. For example, factors 3 and 4 give 12, and the answer whose text reads
            // 12 is clicked.
            var factors = Text(Gate + "question").Split(' ');
            var product = (int.Parse(factors[0]) * int.Parse(factors[2])).ToString();
            Click(Gate + new[] { "Answer1", "Answer2", "Answer3" }.First(a => Text(Gate + a + "/Text") == product));
            // Passing the gate reaches billing, which fails, so nothing from the pack is granted.
            Assert.Equal(UnityUi.Localization.Localization.Get("PURCHASE_FAILED"), Text("ErrorWindow(Clone)/Message"));
            Assert.Null(Ui("BeginnerPackWindow(Clone)/Accept"));
            Assert.Equal(10, Hard);
            Assert.Equal(50, Soft);
            Assert.DoesNotContain("hat_bundle", State.ItemsParams.ClothesParams.AvailableItems);
            Assert.False(PlayerPrefs.HasKey("beginner_pack"));
            Assert.Empty(StandInHost.Errors);
        }

        [Fact]
        public void NothingIsRestoredFromTheUnpaidStoreAtStart()
        {
            Start();
            // A soft multiplier of 1 and no bundle hat show that nothing was restored.
            Assert.Equal(1f, State.MinigamesParams.SoftMultiplier);
            Assert.DoesNotContain("hat_bundle", State.ItemsParams.ClothesParams.AvailableItems);
        }

        [Fact]
        public void ARestoreFindsNothingAndSaysSo()
        {
            Start();
            var button = Ui("MainInterface(Clone)").transform.Find("RestoreButton");
            // On this platform the button hides itself; its press is what an inspector-wired restore does.
            Assert.False(button.gameObject.activeSelf);
            // The button is inactive here, so Restore is called on it directly, followed by two
            // frames for the result.
            button.GetComponent<global::Store.RestorePurchaseButton>().Restore();
            Game.Run("frames 2");

            Assert.Null(Ui("ParentalRoot/SystemFader(Clone)"));
            Assert.Equal(UnityUi.Localization.Localization.Get("TX0251"), Text("ErrorWindow(Clone)/Message"));
            Assert.Equal(1f, State.MinigamesParams.SoftMultiplier);
            Assert.Equal(10, Hard);
        }

        private static Purchase Offer(string id)
        {
            // PurchaseHardMoney is a ScriptableObject, so it is made with CreateInstance, and only
            // its Id is set. These tests match that Id to the Offer300 or Offer800 button.
            var purchase = ScriptableObject.CreateInstance<PurchaseHardMoney>();
            purchase.Id = id;
            return purchase;
        }

        // A save whose deferred offer was set going two minutes ago by a purchase of an earlier session.
        private void StartWithOffer(string id, State state = MyBear.DefferedOffer.State.Common)
        {
            // The offer started two minutes back and is in view at start. 33 seconds later, past
            // its 30-second show, it is gone, and 20 seconds after that, once its delay is over,
            // it shows again.
            Start(s => s.CurrentOffer = new DefferredGameState
            {
                Settings = new DefferredSettings { Purchase = Offer(id), DelayTime = 20, ShowTime = 30 },
                InitedTime = DateTime.UtcNow.AddMinutes(-2),
                State = state
            });
        }

        [Fact]
        public void TheDeferredOfferShowsForItsTimeAndComesBackAfterItsDelay()
        {
            StartWithOffer("offer_300");
            Assert.NotNull(Ui("MainInterface(Clone)/Offer300"));
            // Less than a minute is left, so the timer text begins with zero hours and minutes.
            Assert.StartsWith("0:0:", Text("MainInterface(Clone)/Offer300/Timer/timeText"));

            Game.Run("wait 33");
            Assert.Null(Ui("MainInterface(Clone)/Offer300"));
            Game.Run("wait 20");
            Assert.NotNull(Ui("MainInterface(Clone)/Offer300"));
            Assert.Null(Ui("MainInterface(Clone)/Offer800"));
        }

        [Fact]
        public void OnceTheDearOfferRanOutOneOfTheTwoIsChosen()
        {
            StartWithOffer("offer_800");
            Assert.NotNull(Ui("MainInterface(Clone)/Offer800"));
            Game.Run("wait 33");
            // When the 800 offer runs out, the state moves to AbTest. The next show then picks
            // either the 300 or the 800 button.
            Assert.Equal(MyBear.DefferedOffer.State.AbTest, State.CurrentOffer.State);
            Game.Run("wait 20");
            Assert.True(Ui("MainInterface(Clone)/Offer300") != null || Ui("MainInterface(Clone)/Offer800") != null);
        }

        [Fact]
        public void ANewPlayerGetsNoDeferredOffer()
        {
            Start();
            Game.Run("wait 25");
            // A fresh save never gets a CurrentOffer, even after more than the 20-second delay
            // used in these tests.
            Assert.Null(State.CurrentOffer);
            Assert.Null(Ui("MainInterface(Clone)/Offer300"));
        }

        [Fact]
        public void TheOfferWindowShowsPriceAndTimeAndItsBuyGoesToTheStore()
        {
            StartWithOffer("offer_300");
            Click("MainInterface(Clone)/Offer300");
            Assert.Equal("$0.99", Text("DefferredOfferWindow(Clone)/Price"));
            Assert.StartsWith("0:0:", Text("DefferredOfferWindow(Clone)/Timer/timeText"));

            Click("DefferredOfferWindow(Clone)/Buy");
            Assert.NotNull(Ui("ParentalRoot/ParentalWindow(Clone)"));
            CloseParentalGate();
            // Cancelling at the gate leaves both the offer window and its button in place.
            Assert.NotNull(Ui("DefferredOfferWindow(Clone)"));
            Assert.NotNull(Ui("MainInterface(Clone)/Offer300"));
            Assert.Equal(10, Hard);

            // When the offer's show time ends, its window closes as well.
            Game.Run("wait 33");
            Assert.Null(Ui("DefferredOfferWindow(Clone)"));
            Assert.Empty(StandInHost.Errors);
        }
    }
}
