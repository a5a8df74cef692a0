using Host;
using MyBear.GameState;
using UnityEngine;

namespace Tests.Ui
{
    // The game started as a player starts it: a fresh save, the intro movie, then the tutorial's name window;
    // Skipped() also closes the name window and skips the tutorial, which leaves the player in the playroom.
    internal static class UiGame
    {
        public const string Hud = "UiController/MainInterface(Clone)/";

        public static GameHost Start()
        {
            var game = new GameHost(StandInHost.PersistentDataPath).PastSplash();
            game.Run("frames 90");
            game.Run("wait 5");
            return game;
        }

        public static GameHost Skipped()
        {
            var game = Start();
            game.Run("click UiController/EditName(Clone)/buttonClose");
            game.Run("click UiController/TutorialSkip(Clone)/Skip");
            game.Run("wait 1");
            return game;
        }

        // A returning player's game: the movie seen, the tutorial done, the save as arrange leaves it.
        public static GameHost Returning(System.Action<GameState> arrange)
        {
            new UnityDI.SceneObjectBinding.SceneObjectBuilder().RegisterSingleton<MyBear.Character.Actions.ActionsHandler>();
            var state = new GameState(true) { TuttorialComplete = true };
            arrange(state);
            PlayerPrefsSerializer.Save(state);
            PlayerPrefs.SetInt("Movie", 1);
            PlayerPrefs.Save();
            var game = new GameHost(StandInHost.PersistentDataPath).PastSplash();
            game.Run("wait 3");
            return game;
        }

        public static GameStateProvider Provider
        {
            get { return Find<MyBear.GameController>("GameController").GameStateProvider; }
        }

        public static T Find<T>(string path)
        {
            return GameHost.Find(path).GetComponent<T>();
        }
    }
}
