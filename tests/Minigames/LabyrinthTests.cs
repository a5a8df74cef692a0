using System.Linq;
using MyBear.Minigames;
using UnityEngine;
using Xunit;

namespace Tests.Minigames
{
    // The labyrinth: the hero walks a maze one cell a swipe. Each level has its own mazes, played in a random order, two
    // of them before the next level; the first level's have no enemy, a gate next to the start and its key below, the
    // second level's an enemy walking up and down a corridor that crosses the hero's way.
    public class LabyrinthTests : MinigameTest
    {
        private const string Window = "UiController/LabyrinthGame(Clone)/";

        private void OpenLabyrinth()
        {
            StartGame();
            Open("Labyrinth");
            Game.Run("wait 0.5");
        }

        private static Labyrinth Labyrinth()
        {
            return Object.FindObjectOfType<Labyrinth>();
        }

        private static Vector3 Hero()
        {
            return Object.FindObjectOfType<HeroMovement>().transform.localPosition;
        }

        private static int Hearts()
        {
            return GameObject.Find(Window + "Hearts").GetComponentsInChildren<Transform>().Length - 1;
        }

        // The way through the maze on screen, one letter a step (Right, Left, Up, Down); '!' waits for the enemy to
        // leave the cell of the next step. Each level's mazes are told apart by one cell.
        private static string Way()
        {
            var cells = Labyrinth().LabLevelData;
            if (Labyrinth().LevelIndex == 1) return cells[0, 1].IsFree ? "DDUURRRR" : "RDDLRUURRDDUUR";
            return cells[2, 0].IsFree ? "RRDDLLRRR!RRRUU" : "RDR!RRRDDR";
        }

        private static Vector2 Step(char move)
        {
            return move == 'R' ? new Vector2(1, 0) : move == 'L' ? new Vector2(-1, 0) : move == 'U' ? new Vector2(0, 1) : new Vector2(0, -1);
        }

        // A finger put down, moved one way and lifted before the hero has taken its step.
        private void Swipe(Vector2 direction)
        {
            Game.Run("swipe 300 300 " + direction.x * 50 + " " + direction.y * 50);
            Game.Run("wait 0.33");
        }

        private void Walk(string way)
        {
            for (var i = 0; i < way.Length; i++)
            {
                if (way[i] == '!') WaitForTheEnemyToLeave(Step(way[i + 1]));
                else Swipe(Step(way[i]));
            }
        }

        // Frame by frame until the enemy, walking away from the cell next to the hero, is a cell and a half from it.
        private void WaitForTheEnemyToLeave(Vector2 step)
        {
            var cell = new Vector2(Hero().x / Labyrinth().StepRow + step.x, -Hero().y / Labyrinth().StepColumn - step.y);
            var last = 0f;
            for (var i = 0; i < 300; i++)
            {
                var enemy = Object.FindObjectOfType<EnemyMovement>().transform.localPosition;
                var distance = Mathf.Max(Mathf.Abs(enemy.x / Labyrinth().StepRow - cell.x), Mathf.Abs(-enemy.y / Labyrinth().StepColumn - cell.y));
                if (distance >= 1.5f && distance > last) return;
                last = distance;
                Game.Run("frames 1");
            }
        }

        private void PassMaze()
        {
            Walk(Way());
            Game.Run("wait 2");
        }

        [Fact]
        public void ASwipeWalksTheHeroOneCellItsWay()
        {
            OpenLabyrinth();
            Swipe(new Vector2(1, 0));
            Assert.Equal(new Vector3(100, 0, 0), Hero());
        }

        // A finger (or the mouse of the desktop control) moved far at once and held there steers on: the start point follows
        // it at the joystick's reach instead of landing on it.
        [Fact]
        public void APointerDraggedFarAndHeldKeepsSteering()
        {
            OpenLabyrinth();
            StandInHost.SetTouch(0, new Vector2(300, 300), TouchPhase.Began);
            Game.Run("frames 1");
            StandInHost.SetTouch(0, new Vector2(500, 300), TouchPhase.Moved);
            Game.Run("wait 0.5");
            Assert.Equal(new Vector3(100, 0, 0), Hero());

            var mouse = new MouseLabyrinthControl();
            StandInHost.SetMouse(new Vector2(300, 300), true, false);
            Game.Run("frames 1");
            StandInHost.SetMouse(new Vector2(500, 300), false, false);
            Game.Run("frames 2");
            Assert.Equal(new Vector2(1, 0), mouse.JoystickVector);
        }

        [Fact]
        public void WalkingTheHeroPastTheGateToTheExitScoresAndBringsTheNextMaze()
        {
            OpenLabyrinth();
            PassMaze();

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
            Walk("RRR");

            Assert.Equal(new Vector3(100, 0, 0), Hero());
            Assert.NotNull(GameObject.Find(Window + "Labyrinth/Field/Hero(Clone)/Bubble/Key1"));
        }

        [Fact]
        public void TheSecondLevelsMazesArePassedByCrossingTheEnemysCorridorBehindItsBack()
        {
            OpenLabyrinth();
            PassMaze();
            PassMaze();
            Assert.Equal(2, Labyrinth().LevelIndex);
            PassMaze();
            PassMaze();

            Assert.Equal(3, Labyrinth().LevelIndex);
            Assert.Equal("40", Text(Window + "Score"));
            Assert.Empty(StandInHost.Errors);
        }

        // The hero walks into the cell the enemy's corridor crosses and waits there.
        private void CaughtByTheEnemy()
        {
            var hearts = Hearts();
            var way = Way();
            Walk(way.Substring(0, way.IndexOf('!') + 2).Replace("!", ""));
            for (var i = 0; i < 40 && Hearts() == hearts; i++) Game.Run("wait 0.1");
        }

        [Fact]
        public void AnEnemyThatCatchesTheHeroCostsAHeartAndSendsItBackToTheStart()
        {
            OpenLabyrinth();
            PassMaze();
            PassMaze();
            Assert.Equal(2, Hearts());

            CaughtByTheEnemy();
            Assert.Equal(1, Hearts());
            Game.Run("wait 1.1");
            Assert.Equal(Vector3.zero, Hero());
            Assert.Single(Labyrinth().LabLevelData.Cast<CellInfo>(), c => c.isHeroCurrentCell);
        }

        [Fact]
        public void CaughtWithTheLastHeartTheGameOffersAContinueThatGivesFiveHearts()
        {
            OpenLabyrinth();
            PassMaze();
            PassMaze();
            CaughtByTheEnemy();
            Game.Run("wait 1.1");
            CaughtByTheEnemy();

            Assert.NotNull(GameObject.Find("UiController/MiniGameGameOver(Clone)"));
            Game.Run("click UiController/MiniGameGameOver(Clone)/buttonVideo");
            Assert.Equal(5, Hearts());
        }

        [Fact]
        public void RestartingFromTheResultsStartsAgainFromTheFirstMaze()
        {
            OpenLabyrinth();
            PassMaze();
            PassMaze();
            CaughtByTheEnemy();
            Game.Run("wait 1.1");
            CaughtByTheEnemy();
            Game.Run("click UiController/MiniGameGameOver(Clone)/buttonClose");
            Assert.Equal("3", Text("UiController/MiniGameResult(Clone)/textRounds"));
            Game.Run("click UiController/MiniGameResult(Clone)/buttonRestart");
            Game.Run("wait 0.5");

            Assert.Equal("0", Text(Window + "Score"));
            Assert.Equal("1", Text(Window + "Level"));
            Assert.Equal(3, Hearts());
            Assert.NotNull(GameObject.Find(Window + "Labyrinth/Field/Gate1(Clone)"));
        }
    }
}
