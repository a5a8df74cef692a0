/*
 * Runs a runner session in the runner scene: shows the runner's score panel over the track (distance score plus the
 * coins taken), offers a continue when the character crashes, and leaves the runner (unloading its scene) by the
 * back button or when the continue is refused.
 */
using MyBear.Ui;
using MyBear.UI;
using MyBear.UI.View;
using UnityDI;
using UnityDI.SceneObjectBinding;

namespace MyBear.Runner
{
    public class BearRunnerController : SceneObject
    {
        private RunnerController _runnerController;
        private RunnerUi _runnerUi;

        [Dependency]
        public UiController UiController { get; set; }

        [Dependency]
        public PrefabProviderProxy PrefabProviderProxy { get; set; }

        [Dependency]
        public ConfigProviderProxy ConfigProviderProxy { get; set; }

        [Dependency]
        public LoadSceneController LoadSceneController { get; set; }

        private void Start()
        {
            _runnerController = FindObjectOfType<RunnerController>();
            _runnerController.GameOverEv += OfferContinue;

            var ui = Instantiate(PrefabProviderProxy.PrefabProvider.RunnerUi, _runnerController.transform.parent);
            _runnerUi = ui.GetComponent<RunnerUi>();
            _runnerUi.BackButton.onClick.AddListener(Leave);
            _runnerController.CoinCollected += _runnerUi.IncScore;
        }

        private void Update()
        {
            _runnerUi.SetScore(_runnerController.Score);
        }

        private void OfferContinue()
        {
            var gameOver = UiController.ShowWindow<MinigameGameOverWindow>(PrefabProviderProxy.PrefabProvider.MiniGameGameOver,
                new ShowParams { HidePreviousWindows = false });
            gameOver.HardPrice = ConfigProviderProxy.ConfigProvider.MinigamesConfig.ContinueGameHardValue;
            gameOver.OnContinue += _runnerController.ResumeGame;
            gameOver.OnRefuse += Leave;
        }

        private void Leave()
        {
            _runnerController.GameOverEv -= OfferContinue;
            LoadSceneController.UnloadRunnerScene();
        }
    }
}
