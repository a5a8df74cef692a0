/*
 * Opens the chosen internal minigame: memory, birds and labyrinth are windows shown by the UI, the runner is a
 * scene loaded over the game.
 */
using MyBear.Config.Minigames;
using MyBear.Game;
using MyBear.Ui;
using MyBear.UI;
using UnityDI;

namespace MyBear.Minigames
{
    /// <summary>
    /// Holds no state of its own; each launch only asks the injected UI or scene controller to open
    /// the chosen game.
    /// </summary>
    public class MinigameLauncher : DependencyObject
    {
        [Dependency]
        public UiController UiController { get; set; }

        [Dependency]
        public PrefabProviderProxy PrefabProviderProxy { get; set; }

        [Dependency]
        public LoadSceneController LoadSceneController { get; set; }

        /// <summary>
        /// Only the four listed values do anything; any other InternalMinigames value falls through
        /// the switch with no effect and no error.
        /// </summary>
        public void LaunchMinigameInternal(InternalMinigames minigame)
        {
            var prefabs = PrefabProviderProxy.PrefabProvider;
            switch (minigame)
            {
                case InternalMinigames.Memory:
                    // Uses the overload without ShowParams, so the minigame opens with
                    // UiController's default show settings, unlike the continue and results
                    // windows of MinigameBase, which keep earlier windows visible.
                    UiController.ShowWindow(prefabs.MinigameMemory);
                    break;
                case InternalMinigames.Birds:
                    UiController.ShowWindow(prefabs.MinigameBirds);
                    break;
                case InternalMinigames.Labyrinth:
                    UiController.ShowWindow(prefabs.MinigameLabyrinth);
                    break;
                case InternalMinigames.Runner:
                    // The runner gets no window here; its scene is loaded, and
                    // BearRunnerController in that scene unloads it when the player leaves.
                    LoadSceneController.LoadRunnerScene();
                    break;
            }
        }
    }
}
