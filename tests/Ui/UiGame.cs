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
            var game = new GameHost(StandInHost.PersistentDataPath);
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

        public static GameStateProvider State
        {
            get { return Find<MyBear.GameController>("GameController").GameStateProvider; }
        }

        public static T Find<T>(string path)
        {
            return GameHost.Find(path).GetComponent<T>();
        }
    }
}
