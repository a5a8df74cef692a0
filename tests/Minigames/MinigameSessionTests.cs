/*
 * Every test reaches the game-over window through PlayToGameOver. The save is set up, the memory
 * board's first level is cleared for 12 points and 7 soft money, and two mismatches on the 9-card
 * board then use up its mistakes. Each test presses one of the window's three buttons and follows
 * the results window and the game state through to the wallet. The wallet figures follow from a
 * save that starts with 50 soft and 10 hard, as the payouts and prices below trace.
 */
using MyBear.Store;
using UnityEngine;
using Xunit;

namespace Tests.Minigames
{
    // The session every minigame window shares (played here on the memory board): out of mistakes the game offers a
    // continue; refused, it shows the results and the played game cheers the bear up and tires it; leaving the results
    // pays the session's soft money into the wallet.
    public class MinigameSessionTests : MinigameTest
    {
        private const string GameOver = "UiController/MiniGameGameOver(Clone)/";
        private const string Results = "UiController/MiniGameResult(Clone)/";

        private void PlayToGameOver(System.Action<MyBear.GameState.GameState> arrange = null)
        {
            // The tutorial flag is set before arrange runs, so a test's own change to the save
            // comes last and can override it.
            StartGame(s =>
            {
                s.MinigamesParams.MemoryParams.IsTutorialCompleted = true;
                if (arrange != null) arrange(s);
            });
            Open("Memory");
            Game.Run("wait 1.5");
            ClearBoard();
            Game.Run("wait 1.5");
            // Two mismatches use up all of the second board's mistakes; the continue tests show
            // the same count of 2 being restored.
            for (var i = 0; i < 2; i++) Mismatch();
        }

        [Fact]
        public void OutOfMistakesTheResultsShowTheSessionAndLeavingThemPaysItsMoney()
        {
            PlayToGameOver(s => s.CharacterParams.Happiness.Value = 50);
            var fatigue = State.CharacterParams.Fatigue.Value;
            Game.Run("click " + GameOver + "buttonClose");

            // Refusing the continue raises happiness from 50 by 10 and lowers fatigue by 10.
            Assert.Equal(60, State.CharacterParams.Happiness.Value);
            Assert.Equal(fatigue - 10, State.CharacterParams.Fatigue.Value);
            Assert.Equal("7", Text(Results + "textMoney"));
            Assert.Equal("12", Text(Results + "textPoints"));
            Assert.Equal("1", Text(Results + "textRounds"));
            Assert.NotNull(GameObject.Find(Results + "newRecord"));
            Game.Run("click " + Results + "buttonClose");

            Assert.Null(GameObject.Find("UiController/MinigameMemory(Clone)"));
            // 57 is the 7 from the results added to the wallet's 50, and MaxScore takes the
            // session's 12, matching the new-record mark.
            Assert.Equal(57, State.Money.GetMoneyVal(Currencies.Soft));
            Assert.Equal(12, State.MinigamesParams.MemoryParams.MaxScore);
            Assert.Empty(StandInHost.Errors);
        }

        [Fact]
        public void HardCurrencyBuysAContinueWithTheLevelsMistakes()
        {
            PlayToGameOver();
            Game.Run("click " + GameOver + "buttonHard");

            Assert.Null(GameObject.Find("UiController/MiniGameGameOver(Clone)"));
            // The continue costs 5 of the 10 hard the save starts with.
            Assert.Equal(5, State.Money.GetMoneyVal(Currencies.Hard));
            Assert.Equal("2", Text("UiController/MinigameMemory(Clone)/Mistakes"));
            Mismatch();
            Assert.Equal("1", Text("UiController/MinigameMemory(Clone)/Mistakes"));
        }

        [Fact]
        public void AWatchedVideoBuysAContinueForFree()
        {
            PlayToGameOver();
            Game.Run("click " + GameOver + "buttonVideo");

            Assert.Null(GameObject.Find("UiController/MiniGameGameOver(Clone)"));
            // The video continue leaves the 10 hard untouched.
            Assert.Equal(10, State.Money.GetMoneyVal(Currencies.Hard));
            Assert.Equal("2", Text("UiController/MinigameMemory(Clone)/Mistakes"));
        }

        [Fact]
        public void RestartingFromTheResultsPaysTheSessionAndStartsAgainFromTheFirstLevel()
        {
            PlayToGameOver();
            Game.Run("click " + GameOver + "buttonClose");
            Game.Run("click " + Results + "buttonRestart");
            Game.Run("wait 1.5");

            // Restarting pays the session just as leaving does: 50 + 7.
            Assert.Equal(57, State.Money.GetMoneyVal(Currencies.Soft));
            Assert.Null(GameObject.Find("UiController/MiniGameResult(Clone)"));
            Assert.Equal("0", Text("UiController/MinigameMemory(Clone)/Score"));
            Assert.Equal("1", Text("UiController/MinigameMemory(Clone)/Level"));
            Assert.Equal(4, Cards().Length);
        }

        [Fact]
        public void ABoughtMultiplierMultipliesThePaidMoney()
        {
            PlayToGameOver(s => s.MinigamesParams.SoftMultiplier = 2);
            Game.Run("click " + GameOver + "buttonClose");

            Assert.Null(GameObject.Find(Results + "x2OfferObject"));
            Assert.NotNull(GameObject.Find(Results + "x2OfferObjectBought"));
            // With a multiplier of 2, the 7 earned is shown as 14 and paid as 14, so the wallet
            // ends at 50 + 14 = 64.
            Assert.Equal("14", Text(Results + "textX2MoneyBought"));
            Game.Run("click " + Results + "buttonClose");
            Assert.Equal(64, State.Money.GetMoneyVal(Currencies.Soft));
        }

        [Fact]
        public void TheResultsOfferTheX2ProductWhoseUnpaidPurchaseLeavesThePayoutSingle()
        {
            PlayToGameOver();
            Game.Run("click " + GameOver + "buttonClose");
            Assert.Equal("14", Text(Results + "textX2Money"));
            Game.Run("click " + Results + "buttonOfferX2");

            Assert.Equal("$0.99", Text("UiController/SoftMultiplierOffer(Clone)/Price"));
            Game.Run("click UiController/SoftMultiplierOffer(Clone)/ButtonBuy");
            Assert.NotNull(GameObject.Find("UiController/ParentalRoot/ParentalWindow(Clone)"));
            // Pressing buy only opens the parental window. Closing the offer without passing it
            // keeps the multiplier at 1 and the payout at the single 7.
            Game.Run("click UiController/SoftMultiplierOffer(Clone)/buttonClose");
            Game.Run("click " + Results + "buttonClose");
            Assert.Equal(1f, State.MinigamesParams.SoftMultiplier);
            Assert.Equal(57, State.Money.GetMoneyVal(Currencies.Soft));
        }
    }
}
