using System.Linq;
using MyBear.Minigames.Memory;
using UnityEngine;
using Xunit;

namespace Tests.Minigames
{
    public class MemoryTests : MinigameTest
    {
        private const string Window = "UiController/MinigameMemory(Clone)/";

        private static MemoryCard[] Cards()
        {
            return Object.FindObjectsOfType<MemoryCard>().Where(c => c.IsActive).ToArray();
        }

        [Fact]
        public void MatchingEveryPairClearsTheBoardForScoreMoneyAndTheNextLevel()
        {
            StartGame(s => s.MinigamesParams.MemoryParams.IsTutorialCompleted = true);
            Open("Memory");
            Game.Run("wait 1.5");
            Assert.Equal(4, Cards().Length);

            foreach (var set in Cards().GroupBy(c => c.Id).ToList())
            {
                foreach (var card in set) Click(card);
                Game.Run("wait 1.5");
            }

            Assert.Equal("12", Text(Window + "Score"));
            Assert.Equal("7", Text(Window + "Money"));
            Assert.Equal("2", Text(Window + "Level"));
            Assert.Equal(9, Cards().Length);
            Assert.Empty(StandInHost.Errors);
        }
    }
}
