/*
 * Loads the Runner scene on top of the current one after hiding the interface, and reverses this
 * on unload. Both scene operations are asynchronous, so the interface is shown again before the
 * Runner scene has finished unloading.
 */
using MyBear.Game;
using MyBear.Ui;
using MyBear.UI.Enums;
using UniRx;
using UnityDI;
using UnityEngine.SceneManagement;

namespace MyBear
{
    public class LoadSceneController : DependencyObject
    {
        [Dependency]
        public UiController UiController { get; set; }

        [Dependency]
        public EnvironmentStateController EnvironmentStateController { get; set; }

        public void LoadRunnerScene()
        {
            UiController.HideAll();
            UiController.HideMainInterface();
            SceneManager.LoadSceneAsync(GameScenes.Runner.ToString(), LoadSceneMode.Additive);
        }

        public void UnloadRunnerScene()
        {
            SceneManager.UnloadSceneAsync(GameScenes.Runner.ToString());
            UiController.ShowAll();
            UiController.ShowMainInterface();
        }
    }
}
