using System;
using Animation.Character;
using Host;
using MyBear.GameState;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace Tests.Character
{
    // Starts the game through the host on a save written by the game's own serializer (tutorial done, intro movie
    // seen), and reads Kesha's state.
    public abstract class CharacterTest : PlayerTest
    {
        protected GameHost Game;

        protected void Start(Action<GameState> arrange = null)
        {
            new SceneObjectBuilder();
            var state = new GameState(true) { TuttorialComplete = true };
            arrange?.Invoke(state);
            PlayerPrefsSerializer.Save(state);
            PlayerPrefs.SetInt("Movie", 1);
            PlayerPrefs.Save();
            Game = new GameHost(StandInHost.PersistentDataPath).PastSplash();
            Game.Run("frames 30");
        }

        protected void GoTo(string room)
        {
            Game.Run("call EnvironmentStateController EnvironmentStateController.ChangeState " + room);
        }

        protected static GameStateProvider Provider
        {
            get { return GameObject.Find("GameController").GetComponent<MyBear.GameController>().GameStateProvider; }
        }

        protected static CharacterAnimationController Kesha(string room = "Playroom")
        {
            return GameObject.Find(room).GetComponentInChildren<CharacterAnimationController>();
        }

        // Whether the room's Kesha plays the state of his animator's body layer.
        protected static bool Plays(string state, string room = "Playroom")
        {
            return Kesha(room).Animator.GetCurrentAnimatorStateInfo(0).fullPathHash == Animator.StringToHash("Body_anim." + state);
        }

        protected static float Slider(string name)
        {
            return GameHost.Find("UiController/MainInterface(Clone)/Hideable/" + name + "/Slider").GetComponent<UnityEngine.UI.Slider>().value;
        }
    }
}
