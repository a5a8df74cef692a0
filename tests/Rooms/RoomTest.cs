using System;
using Animation.Character;
using Host;
using MyBear.GameState;
using UnityEngine;

namespace Tests.Rooms
{
    // The game started on a save whose tutorial is done (written through the game's own serializer), in the playroom.
    public abstract class RoomTest : PlayerTest
    {
        protected GameHost Game;

        protected void Start(Action<GameState> arrange = null)
        {
            // A new save's parts take their dependencies from a container, as in the game.
            new UnityDI.SceneObjectBinding.SceneObjectBuilder().RegisterSingleton<MyBear.Character.Actions.ActionsHandler>();
            var state = new GameState(true) { TuttorialComplete = true };
            arrange?.Invoke(state);
            PlayerPrefs.SetInt("Movie", 1);
            PlayerPrefsSerializer.Save(state);
            Game = new GameHost(StandInHost.PersistentDataPath).PastSplash();
            Game.Run("frames 30");
        }

        protected static T Get<T>(string path) where T : Component { return GameHost.Find(path).GetComponent<T>(); }

        protected static GameStateProvider Provider { get { return Get<MyBear.GameController>("GameController").GameStateProvider; } }

        protected static MyBear.EnvironmentStateController Rooms { get { return Get<MyBear.EnvironmentStateController>("EnvironmentStateController"); } }

        protected static CharacterAnimationController Bear { get { return UnityEngine.Object.FindObjectOfType<CharacterAnimationController>(); } }

        // The host's drag: the pointer takes the object to where the main camera sees a world point.
        protected static void DragTo(GameObject go, Vector3 world)
        {
            StandInHost.Drag(go, (Vector2)Camera.main.WorldToScreenPoint(world) - StandInHost.ScreenPoint(go));
        }

        // The host's click on an object that has no path of its own.
        protected static void Click(GameObject go)
        {
            StandInHost.Click(go);
            StandInHost.Frame();
        }
    }
}
