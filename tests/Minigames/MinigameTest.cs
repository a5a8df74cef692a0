using System;
using System.Linq;
using Host;
using MyBear.Character.Actions;
using MyBear.GameState;
using MyBear.Minigames.Memory;
using MyBear.Ui.View.Minigames;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace Tests.Minigames
{
    // Starts the game through the host on a save whose tutorial is complete (written through the game's own serializer)
    // and opens minigames from the playroom console's list as the player does.
    public abstract class MinigameTest : PlayerTest
    {
        protected GameHost Game;

        protected GameState State
        {
            get { return GameObject.Find("GameController").GetComponent<MyBear.GameController>().GameStateProvider.GameState; }
        }

        protected void StartGame(Action<GameState> arrange = null)
        {
            new SceneObjectBuilder().RegisterSingleton<ActionsHandler>();
            var provider = new GameStateProvider();
            provider.Init();
            provider.GameState.TuttorialComplete = true;
            if (arrange != null) arrange(provider.GameState);
            PlayerPrefsSerializer.Save(provider.GameState);
            PlayerPrefs.SetInt("Movie", 1);
            PlayerPrefs.Save();
            Game = new GameHost(StandInHost.PersistentDataPath).PastSplash();
            Game.Run("frames 30");
        }

        protected void Open(string minigame)
        {
            Game.Run("click Playroom/Console");
            Click(UnityEngine.Object.FindObjectsOfType<MinigameButtonView>().First(b => b.Minigame.Name == minigame).Button);
        }

        protected static void Click(Component target)
        {
            StandInHost.Click(target.gameObject);
            StandInHost.Frame();
        }

        // Memory: the cards on the board, every set turned up in turn, and two cards of different symbols turned up.
        protected static MemoryCard[] Cards()
        {
            return UnityEngine.Object.FindObjectsOfType<MemoryCard>().Where(c => c.IsActive).ToArray();
        }

        protected void ClearBoard()
        {
            foreach (var set in Cards().Where(c => !c.IsPlus).GroupBy(c => c.Id).ToList())
            {
                foreach (var card in set) Click(card);
                Game.Run("wait 1.5");
            }
        }

        protected void Mismatch()
        {
            var cards = Cards().Where(c => !c.IsPlus).GroupBy(c => c.Id).Select(g => g.First()).Take(2).ToList();
            cards.ForEach(Click);
            Game.Run("wait 1");
        }

        protected static string Text(string path)
        {
            return GameHost.Find(path).GetComponent<UnityEngine.UI.Text>().text;
        }
    }
}
