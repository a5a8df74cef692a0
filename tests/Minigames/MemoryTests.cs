using System.Linq;
using MyBear.Minigames.Memory;
using UnityEngine;
using Xunit;

namespace Tests.Minigames
{
    public class MemoryTests : MinigameTest
    {
        private const string Window = "UiController/MinigameMemory(Clone)/";

        [Fact]
        public void MatchingEveryPairClearsTheBoardForScoreMoneyAndTheNextLevel()
        {
            StartGame(s => s.MinigamesParams.MemoryParams.IsTutorialCompleted = true);
            Open("Memory");
            Game.Run("wait 1.5");
            Assert.Equal(4, Cards().Length);

            ClearBoard();

            Assert.Equal("12", Text(Window + "Score"));
            Assert.Equal("7", Text(Window + "Money"));
            Assert.Equal("2", Text(Window + "Level"));
            Assert.Equal(9, Cards().Length);
            Assert.Empty(StandInHost.Errors);
        }
    }
}
