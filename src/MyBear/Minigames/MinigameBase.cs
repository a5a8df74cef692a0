/*
 * Base of the minigame windows (birds, memory, labyrinth). The subclass keeps the session's score, record, money
 * and rounds; the base offers a continue when the player runs out of hearts, shows the results (with the offer of
 * the x2 soft multiplier product) and, when the results are left, pays the session's soft money (times the bought
 * multiplier) into the wallet.
 */
using DRARITEC.Audio;
using MyBear.Character.Actions;
using MyBear.Enums;
using MyBear.GameState;
using MyBear.Inap;
using MyBear.Stat;
using MyBear.Store;
using MyBear.Ui;
using MyBear.UI;
using MyBear.UI.View;
using MyBear.UI.View.Store;
using UnityDI;
using UnityDI.SceneObjectBinding;

namespace MyBear.Minigames
{
    public abstract class MinigameBase : SceneObject, ISoundPlayer
    {
        // Multiplier shown on the x2 offer of the results while none is bought.
        private const float OfferMultiplier = 2f;

        // The offer and the results lie over the paused game, which stays as it is (hidden, its animators would reset).
        private static readonly ShowParams OverGame = new ShowParams { HidePreviousWindows = false };

        [Dependency]
        public UiController UiController { get; set; }

        [Dependency]
        public ConfigProviderProxy ConfigProviderProxy { get; set; }

        [Dependency]
        public PrefabProviderProxy PrefabProviderProxy { get; set; }

        [Dependency]
        public GameStateProvider GameStateProvider { get; set; }

        [Dependency]
        public ActionsHandler ActionsHandler { get; set; }

        [Dependency]
        public InappController InappController { get; set; }

        protected abstract int Score { get; set; }

        protected abstract int MaxScore { get; set; }

        protected abstract int Money { get; set; }

        protected abstract int Rounds { get; set; }

        protected abstract string NameForStat { get; }

        protected bool NewRecord { get; set; }

        private float SoftMultiplier
        {
            get { return GameStateProvider.GameState.MinigamesParams.SoftMultiplier; }
        }

        protected virtual void Start()
        {
            NewRecord = false;
        }

        protected abstract void Restart();

        protected abstract void Continue();

        public void PlaySound(Sound sound)
        {
            sound.Play();
        }

        protected void AddMoney(int money)
        {
            Money += money;
        }

        protected void SendGameEndedEvent()
        {
            StatSender.SendEvent(GameEvents.Soft_Plus, new StatEvent(NameForStat, Money.ToString()));
        }

        protected virtual void OfferWatchAdd()
        {
            var gameOver = UiController.ShowWindow<MinigameGameOverWindow>(PrefabProviderProxy.PrefabProvider.MiniGameGameOver, OverGame);
            gameOver.HardPrice = ConfigProviderProxy.ConfigProvider.MinigamesConfig.ContinueGameHardValue;
            gameOver.OnContinue += Continue;
            gameOver.OnRefuse += ShowResults;
        }

        protected virtual void ShowResults()
        {
            ActionsHandler.Subject.OnNext(ActionEnum.MinigameEnd);

            var results = UiController.ShowWindow<MinigameResultWindow>(PrefabProviderProxy.PrefabProvider.MiniGameResult, OverGame);
            results.Money = Money;
            results.Points = Score;
            results.Rounds = Rounds;
            results.Multiplied = SoftMultiplier > 1f;
            results.Multiplier = SoftMultiplier > 1f ? SoftMultiplier : OfferMultiplier;
            results.NewRecord.SetActive(NewRecord);
            results.OnRestart += () =>
            {
                PayOut();
                NewRecord = false;
                Restart();
            };
            results.OnClose += CloseGame;
            results.BuySoftMultiplier += OfferSoftMultiplier;
        }

        // The x2 offer of the results: the soft multiplier product at its store price, bought through the store.
        private void OfferSoftMultiplier()
        {
            var id = ConfigProviderProxy.ConfigProvider.MinigamesConfig.PurchaseX2Settings.Purchase.Id;
            var offer = UiController.ShowWindow<OfferViewX2>(PrefabProviderProxy.PrefabProvider.SoftMultiplierOffer, OverGame);
            offer.TextPrice.Localize(InappController.GetPriceById(id));
            offer.ButtonBuy.onClick.AddListener(() => InappController.LaunchBuy(id));
        }

        protected virtual void CloseGame()
        {
            PayOut();
            SendGameEndedEvent();
        }

        private void PayOut()
        {
            var soft = (int) (Money * SoftMultiplier);
            if (soft > 0)
            {
                GameStateProvider.Money.AddMoney(Currencies.Soft, soft);
            }
        }
    }
}
