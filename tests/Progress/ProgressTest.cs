using System.Linq;
using Host;
using MyBear.Character.Actions;
using MyBear.GameState;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.UI;

namespace Tests.Progress
{
    // A player past the tutorial: a save with TuttorialComplete (and the movie seen), written through the game's own
    // serializer before the host starts; then the game runs to its main interface in the playroom.
    public abstract class ProgressTest : PlayerTest
    {
        protected const string Ui = "UiController/";
        protected GameHost Game;

        protected static GameStateProvider Provider
        {
            get { return GameObject.Find("GameController").GetComponent<MyBear.GameController>().GameStateProvider; }
        }

        protected static GameState State { get { return Provider.GameState; } }

        protected static T Find<T>(string path) where T : Component { return GameHost.Find(path).GetComponent<T>(); }

        protected static string TextAt(string path) { return Find<Text>(path).text; }

        // The first object of that name anywhere in the scene, shown or hidden.
        protected static GameObject Any(string name)
        {
            return StandInHost.RootObjects.SelectMany(r => r.GetComponentsInChildren<Transform>(true)).First(t => t.name == name).gameObject;
        }

        // An object under UiController, shown or hidden.
        protected static GameObject UiObject(string path)
        {
            var t = GameObject.Find("UiController").transform.Find(path);
            return t != null ? t.gameObject : null;
        }

        protected void Start(System.Action<GameState> arrange = null)
        {
            new SceneObjectBuilder().RegisterSingleton<ActionsHandler>();
            var state = new GameState(true) { TuttorialComplete = true, MovieShown = true };
            if (arrange != null) arrange(state);
            PlayerPrefsSerializer.Save(state);
            PlayerPrefs.SetInt("Movie", 1);
            PlayerPrefs.Save();
            Game = new GameHost(StandInHost.PersistentDataPath).PastSplash();
            Game.Run("frames 60");
        }

        // XP the player earns, as every reward hands it over (food, chests, minigames).
        protected static void EarnXp(float xp) { new Rewards.ExperienceReward().ApplyReward(xp); }
    }
}
