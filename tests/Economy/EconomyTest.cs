using System;
using System.IO;
using Host;
using MyBear.GameState;
using MyBear.Store;
using UnityEngine;

namespace Tests.Economy
{
    // Starts the game through the host on a save whose tutorial is complete and whose intro movie was seen, written
    // through the game's own serializer before the host starts.
    public abstract class EconomyTest : PlayerTest
    {
        protected GameHost Game;

        // Device settings the stand-in keeps across players.
        protected EconomyTest()
        {
            StandInHost.Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            StandInHost.Language = SystemLanguage.English;
        }

        protected void Start(Action<GameState> save = null)
        {
            StandInHost.ResourcesFolder = Path.Combine(AppContext.BaseDirectory, "Assets", "Resources");
            // A new save builds parts that are injected on creation: they need a container, though none is found yet.
            new UnityDI.SceneObjectBinding.SceneObjectBuilder().RegisterSingleton<MyBear.Character.Actions.ActionsHandler>();
            var state = new GameState(true) { TuttorialComplete = true };
            save?.Invoke(state);
            PlayerPrefsSerializer.Save(state);
            PlayerPrefs.SetInt("Movie", 1);
            PlayerPrefs.Save();
            Restart();
        }

        protected void Restart()
        {
            Game = new GameHost(StandInHost.PersistentDataPath).PastSplash();
            Game.Run("frames 30");
        }

        protected static void Wallet(GameState state, int soft, int hard)
        {
            state.Money.SubstractMoney(Currencies.Soft, state.Money.GetMoneyVal(Currencies.Soft), out _);
            state.Money.SubstractMoney(Currencies.Hard, state.Money.GetMoneyVal(Currencies.Hard), out _);
            if (soft > 0) state.Money.AddMoney(Currencies.Soft, soft);
            if (hard > 0) state.Money.AddMoney(Currencies.Hard, hard);
        }

        protected static T Controller<T>() where T : Component
        {
            return UnityEngine.Object.FindObjectOfType<T>();
        }

        protected static T[] Controllers<T>() where T : Component
        {
            return UnityEngine.Object.FindObjectsOfType<T>();
        }

        protected static GameState State { get { return Controller<MyBear.GameController>().GameStateProvider.GameState; } }

        protected static int Soft { get { return State.Money.GetMoneyVal(Currencies.Soft); } }

        protected static int Hard { get { return State.Money.GetMoneyVal(Currencies.Hard); } }

        // An active object under the UI canvas, or null.
        protected static GameObject Ui(string path) { return GameObject.Find("UiController/" + path); }

        protected static string Text(string path) { return Ui(path).GetComponent<UnityEngine.UI.Text>().text; }

        protected void Click(string uiPath) { Game.Run("click UiController/" + uiPath); }

        // The player closes the parental gate the store asked for: the purchase is cancelled.
        protected void CloseParentalGate()
        {
            Click("ParentalRoot/ParentalWindow(Clone)/close");
            Game.Run("frames 2");
        }

        // The chest standing in the playroom, or null.
        protected static GameObject RoomChest
        {
            get { return System.Linq.Enumerable.FirstOrDefault(StandInHost.RootObjects, g => g.GetComponent<MyBear.Chests.ChestAnimationController>() != null); }
        }

        // The player waits for the playroom's chest to come and taps it.
        protected void TapTheRoomChest()
        {
            Game.Run("wait 1");
            StandInHost.Click(RoomChest);
            Game.Run("frames 1");
        }

        protected bool Analytics(string name)
        {
            return StandInHost.AnalyticsEvents.Exists(e => e.Name == name);
        }
    }
}
