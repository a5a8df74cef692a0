using System;
using Host;
using MyBear.GameState;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Tests.Core
{
    // Starts of the game for the core tests, with the intro movie already seen.
    public static class Game
    {
        public static GameState State
        {
            get { return GameObject.Find("GameController").GetComponent<MyBear.GameController>().GameStateProvider.GameState; }
        }

        public static T Find<T>(string path) where T : Component
        {
            return GameHost.Find(path).GetComponent<T>();
        }

        // A new game, waiting in the tutorial's first step (the name window).
        public static GameHost Start()
        {
            PlayerPrefs.SetInt("Movie", 1);
            PlayerPrefs.Save();
            var game = new GameHost(StandInHost.PersistentDataPath).PastSplash();
            game.Run("frames 90");
            return game;
        }

        // A game whose tutorial is done: a new game marks it done (as its last step does), the player quits (the game
        // saves) and starts again on that save right away, the device clock going on from the quit. 'change' alters the
        // state before the quit.
        public static GameHost AfterTutorial(Action<GameState> change = null)
        {
            Start();
            State.TuttorialComplete = true;
            change?.Invoke(State);
            StandInHost.Quit();
            var game = new GameHost(StandInHost.PersistentDataPath);
            game.PastSplash().Run("frames 90");
            return game;
        }

        // The game state as last written to the player's prefs file (null before the first save).
        public static JObject Saved(GameHost game)
        {
            var saved = JObject.Parse(game.Run("prefs"))["GameState"];
            return saved == null ? null : JObject.Parse((string)saved);
        }
    }
}
