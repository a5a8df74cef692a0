using System;
using Assets.Scripts.Store;
using MyBear.Config;
using MyBear.Currency;
using MyBear.Game;
using MyBear.GameState;
using MyBear.Store;
using MyBear.Ui;
using MyBear.UI;
using MyBear.UI.View;
using System.Linq;
using UnityDI;
using UnityEngine;

namespace BlockHandler
{
    public class LevelBlockHandler : DependencyObject
    {
        [Dependency]
        public GameStateProvider GameStateProvider { get; set; }

        [Dependency]
        public PrefabProviderProxy PrefabProviderProxy { get; set; }

        [Dependency]
        public UiController UiController { get; set; }

        [Dependency]
        public ConfigProviderProxy ConfigProviderProxy { get; set; }

        [Dependency]
        public CurrencyStock CurrencyStock { get; set; }

        private int ExperienceLevel
        {
            get
            {
                return GameStateProvider.GameState.CharacterParams.Experience.Level;
            }
        }

        public bool LevelAvalible(ILevelInfo info)
        {
            return info.MaxLevel <= ExperienceLevel;
        }

        public void SetLevelBlockView(ILevelInfo info, Action<IPurchaseable> buyAction)
        {
            var levels = ConfigProviderProxy.ConfigProvider.LevelsConfig.Levels;

            Purchase purchase;

            int price =
                levels.Where(
                    x => x.LevelVal <= info.MaxLevel && x.LevelVal >= ExperienceLevel).ToList().Sum(x => x.LevelHardCurrencyValue);
            if (info.Purchaseable.Currency == Currencies.Soft)
            {
                var exc = CurrencyStock.GetHardBySoft(info.Purchaseable.Price);
                purchase = new Purchase(price + exc, Currencies.Hard);
            }
            else
            {
                purchase = new Purchase(price + info.Purchaseable.Price, Currencies.Hard);
            }
            var lbw = UiController.ShowWindow(PrefabProviderProxy.PrefabProvider.LevelBlock, new ShowParams { ChangeStateToEmpty = false, HidePreviousWindows = false });
            var root = lbw.GetComponent<StandartWindow>();
            var lbv = lbw.GetComponent<LevelBlockView>();
            lbv.BuyButton.onClick.AddListener(() =>
            {
                buyAction(purchase);
                root.Hide();
            });
            lbv.RequireLevelText.Localize(info.MaxLevel.ToString("N0"));
            lbv.BuyText.Localize(purchase.Price.ToString("N0"));
        }
    }
}
