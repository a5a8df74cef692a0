/*
 * Plays the memory board through the base class's helpers. Each test opens the game on a save set
 * up by OpenMemory, clicks cards picked by their Id and reads the board's score, money, mistakes
 * and level texts. The first board has 4 cards. Once it is cleared, a board of 9 follows that
 * includes a plus card and a set of three, so the tests about those clear the first board first.
 * The tutorial tests read the card the pointer marks from the controller's private field.
 */
using System.Linq;
using MyBear.Minigames.Memory;
using UnityEngine;
using Xunit;

namespace Tests.Minigames
{
    public class MemoryTests : MinigameTest
    {
        private const string Window = "UiController/MinigameMemory(Clone)/";

        /// <summary>
        /// pastFirstBoard clears the 4-card board and waits for the next one. tutorialDone is
        /// written into the save before the game starts, so passing false brings up the pointer-led
        /// first game.
        /// </summary>
        private void OpenMemory(bool pastFirstBoard = false, bool tutorialDone = true)
        {
            StartGame(s => s.MinigamesParams.MemoryParams.IsTutorialCompleted = tutorialDone);
            Open("Memory");
            Game.Run("wait 1.5");
            if (!pastFirstBoard) return;
            ClearBoard();
            Game.Run("wait 1.5");
        }

        [Fact]
        public void MatchingEveryPairClearsTheBoardForScoreMoneyAndTheNextLevel()
        {
            OpenMemory();
            Assert.Equal(4, Cards().Length);

            ClearBoard();

            Assert.Equal("12", Text(Window + "Score"));
            Assert.Equal("7", Text(Window + "Money"));
            Assert.Equal("2", Text(Window + "Level"));
            Assert.Equal(9, Cards().Length);
            Assert.Empty(StandInHost.Errors);
        }

        [Fact]
        public void MismatchedCardsCostAMistakeHoldBackAThirdCardAndTurnBack()
        {
            OpenMemory();
            // Grouping by Id gives one group per symbol. Clicking the first card of two different
            // groups makes a mismatch, and the third click goes to the partner of the second card.
            var sets = Cards().GroupBy(c => c.Id).ToList();
            Click(sets[0].First());
            Click(sets[1].First());
            Click(sets[1].Last());

            Assert.Equal("2", Text(Window + "Mistakes"));
            Assert.False(sets[1].Last().IsRevealed);
            Game.Run("wait 1");
            Assert.False(sets[0].First().IsRevealed || sets[1].First().IsRevealed);
        }

        [Fact]
        public void ASetOfThreeIsTakenWithItsThirdCardWhileMinicardsCountTheFoundOnes()
        {
            OpenMemory(true);
            var set = Cards().Where(c => !c.IsPlus).GroupBy(c => c.Id).First(g => g.Count() == 3).ToList();
            Click(set[0]);
            Click(set[1]);

            var minicards = GameObject.Find(Window + "rootMinicards").GetComponentsInChildren<Minicard>();
            // A minicard counts as lit when its red channel is full: after two cards of the three,
            // the first two read 1 and the last does not.
            Assert.Equal(new[] { true, true, false }, minicards.Select(m => m.Image.color.r == 1f));
            Assert.Equal("12", Text(Window + "Score"));
            Click(set[2]);
            Game.Run("wait 1");
            Assert.Equal("14", Text(Window + "Score"));
            Assert.Empty(GameObject.Find(Window + "rootMinicards").GetComponentsInChildren<Minicard>());
        }

        [Fact]
        public void APlusCardGivesItsMistakesAndLeavesTheBoard()
        {
            OpenMemory(true);
            Click(Cards().Single(c => c.IsPlus));

            Assert.Equal("3", Text(Window + "Mistakes"));
            Game.Run("wait 1");
            Assert.Equal(8, Cards().Length);
        }

        private static MemoryCard PointedCard()
        {
            var controller = GameObject.Find("UiController/MinigameMemory(Clone)").GetComponent<MemoryController>();
            return (MemoryCard)typeof(MemoryController).GetField("_tutorialCard", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(controller);
        }

        [Fact]
        public void TheFirstGameLeadsThroughOneSetAndThenCountsAsDone()
        {
            OpenMemory(tutorialDone: false);
            Assert.NotNull(GameObject.Find(Window + "TutorialPointer(Clone)"));
            // While the tutorial runs, the level text is empty.
            Assert.Equal("", Text(Window + "Level"));
            Click(PointedCard());
            Click(PointedCard());
            Game.Run("wait 1.5");
            ClearBoard();

            Assert.True(State.MinigamesParams.MemoryParams.IsTutorialCompleted);
            Assert.Equal("1", Text(Window + "Level"));
        }

        [Fact]
        public void ACardOffThePointerEndsTheTutorialUnsaved()
        {
            OpenMemory(tutorialDone: false);
            // Takes the first card that is not the pointed one and then its partner by Id, so a
            // whole matching pair is picked away from the pointer.
            var wrong = Cards().First(c => c != PointedCard());
            Click(wrong);
            Click(Cards().First(c => c.Id == wrong.Id && c != wrong));
            Game.Run("wait 1");
            ClearBoard();

            Assert.False(State.MinigamesParams.MemoryParams.IsTutorialCompleted);
            Assert.Equal("2", Text(Window + "Level"));
        }
    }
}
