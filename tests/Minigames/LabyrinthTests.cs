using System.Linq;
using MyBear.Minigames;
using UnityEngine;
using Xunit;

namespace Tests.Minigames
{
    // The labyrinth: the hero walks a maze one cell a swipe (a cell is 100 x 100). The first level's maze: the hero at
    // the top left, a corridor right through a gate to the exit, and below the start a life, then the gate's key. The
    // second level's: a corridor to the exit with an enemy coming up from below.
    public class LabyrinthTests : MinigameTest
    {
        private const string Window = "UiController/LabyrinthGame(Clone)/";

        private void OpenLabyrinth()
        {
            StartGame();
            Open("Labyrinth");
            Game.Run("wait 0.5");
        }

        private static Vector3 Hero()
        {
            return Object.FindObjectOfType<HeroMovement>().transform.localPosition;
        }

        private static int Hearts()
        {
            return GameObject.Find(Window + "Hearts").GetComponentsInChildren<Transform>().Length - 1;
        }

        // A finger put down, moved one way and lifted before the hero has taken its step.
        private void Swipe(int dx, int dy, int times = 1)
        {
            for (var i = 0; i < times; i++)
            {
                Game.Run("swipe 300 300 " + dx + " " + dy);
                Game.Run("wait 0.5");
            }
        }

        private void WalkFirstMaze()
        {
            Swipe(0, -50, 2);
            Game.Run("wait 2");
            Swipe(0, 50, 2);
            Swipe(50, 0, 4);
            Game.Run("wait 2");
        }

        [Fact]
        public void ASwipeWalksTheHeroOneCellItsWay()
        {
            OpenLabyrinth();
            Swipe(50, 0);
            Assert.Equal(new Vector3(100, 0, 0), Hero());
        }

        [Fact]
        public void WalkingTheHeroPastTheGateToTheExitScoresAndBringsTheNextMaze()
        {
            OpenLabyrinth();
            WalkFirstMaze();

            Assert.Equal("10", Text(Window + "Score"));
            Assert.Equal("2", Text(Window + "Money"));
            Assert.Equal("2", Text(Window + "Level"));
            Assert.Equal(Vector3.zero, Hero());
            Assert.NotNull(GameObject.Find(Window + "Labyrinth/Field/Gate1(Clone)"));
            Assert.Empty(StandInHost.Errors);
        }

        [Fact]
        public void AClosedGateStopsTheHeroAndShowsTheKeyItNeeds()
        {
            OpenLabyrinth();
            Swipe(50, 0, 3);

            Assert.Equal(new Vector3(100, 0, 0), Hero());
            Assert.NotNull(GameObject.Find(Window + "Labyrinth/Field/Hero(Clone)/Bubble/Key1"));
        }

        private void CaughtByTheEnemy()
        {
            var hearts = Hearts();
            for (var i = 0; i < 40 && Hearts() == hearts; i++) Swipe(50, 0);
        }

        [Fact]
        public void AnEnemyThatCatchesTheHeroCostsAHeartAndSendsItBackToTheStart()
        {
            OpenLabyrinth();
            WalkFirstMaze();
            WalkFirstMaze();
            Assert.Equal(2, Hearts());

            CaughtByTheEnemy();
            Assert.Equal(1, Hearts());
            Game.Run("wait 1.1");
            Assert.Equal(Vector3.zero, Hero());
        }

        [Fact]
        public void CaughtWithTheLastHeartTheGameOffersAContinueThatGivesFiveHearts()
        {
            OpenLabyrinth();
            WalkFirstMaze();
            WalkFirstMaze();
            CaughtByTheEnemy();
            CaughtByTheEnemy();

            Assert.NotNull(GameObject.Find("UiController/MiniGameGameOver(Clone)"));
            Game.Run("click UiController/MiniGameGameOver(Clone)/buttonVideo");
            Assert.Equal(5, Hearts());
        }

        [Fact]
        public void RestartingFromTheResultsStartsAgainFromTheFirstMaze()
        {
            OpenLabyrinth();
            WalkFirstMaze();
            WalkFirstMaze();
            CaughtByTheEnemy();
            CaughtByTheEnemy();
            Game.Run("click UiController/MiniGameGameOver(Clone)/buttonClose");
            Assert.Equal("3", Text("UiController/MiniGameResult(Clone)/textRounds"));
            // The old maze's enemy walks on behind the windows; the player restarts while it is off the hero's start cell.
            var enemy = Object.FindObjectOfType<EnemyMovement>().transform;
            for (var i = 0; i < 40 && enemy.localPosition.x < 100; i++) Game.Run("wait 0.1");
            Game.Run("click UiController/MiniGameResult(Clone)/buttonRestart");
            Game.Run("wait 0.5");

            Assert.Equal("0", Text(Window + "Score"));
            Assert.Equal("1", Text(Window + "Level"));
            Assert.Equal(3, Hearts());
            Assert.NotNull(GameObject.Find(Window + "Labyrinth/Field/Gate1(Clone)"));
        }
    }
}
