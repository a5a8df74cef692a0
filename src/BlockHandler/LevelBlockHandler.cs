/*
 * Decides whether content gated by a required level is open to the player and, if not, shows a
 * window offering to buy past the gate. The required level comes from an ILevelInfo, and the
 * player's level is read from the game state. SetLevelBlockView adds the hard-currency cost of the
 * configured levels between the two to the item's own price. It then wires the window's buy button
 * to the caller's callback. The injected dependencies must be set before either method is called.
 */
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

        /// <summary>
        /// Read fresh from the game state on every access, so each call sees the current level.
        /// </summary>
        private int ExperienceLevel
        {
            get
            {
                return GameStateProvider.GameState.CharacterParams.Experience.Level;
            }
        }

        /// <summary>
        /// Open when the required level is no greater than the current one; for example, required 5
        /// and current 5 gives true.
        /// </summary>
        public bool LevelAvailable(ILevelInfo info)
        {
            return info.MaxLevel <= ExperienceLevel;
        }

        public void SetLevelBlockView(ILevelInfo info, Action<IPurchaseable> buyAction)
        {
            var levels = ConfigProviderProxy.ConfigProvider.LevelsConfig.Levels;

            Purchase purchase;

            // Sums LevelHardCurrencyValue over config levels in the inclusive range from current
            // to required; for example, current 3 and required 5 counts levels 3, 4 and 5. A
            // required level below the current one leaves the range empty, so the sum is 0.
            int price =
                levels.Where(
                    x => x.LevelVal <= info.MaxLevel && x.LevelVal >= ExperienceLevel).ToList().Sum(x => x.LevelHardCurrencyValue);
            // Soft prices are converted to hard through CurrencyStock so the purchase is a single
            // hard-currency amount; any other currency's price is added unchanged and labelled
            // Hard.
            if (info.Purchaseable.Currency == Currencies.Soft)
            {
                var hardPrice = CurrencyStock.GetHardBySoft(info.Purchaseable.Price);
                purchase = new Purchase(price + hardPrice, Currencies.Hard);
            }
            else
            {
                purchase = new Purchase(price + info.Purchaseable.Price, Currencies.Hard);
            }
            // Opens over the existing windows without hiding them or switching the UI state to
            // empty.
            var blockWindow = UiController.ShowWindow(PrefabProviderProxy.PrefabProvider.LevelBlock, new ShowParams { ChangeStateToEmpty = false, HidePreviousWindows = false });
            var root = blockWindow.GetComponent<StandartWindow>();
            var blockView = blockWindow.GetComponent<LevelBlockView>();
            // The listener captures the purchase built above, hands it to buyAction, then hides
            // the window.
            blockView.BuyButton.onClick.AddListener(() =>
            {
                buyAction(purchase);
                root.Hide();
            });
            // Both numbers use N0 formatting (thousands separators, no decimals) as the localized
            // text argument.
            blockView.RequireLevelText.Localize(info.MaxLevel.ToString("N0"));
            blockView.BuyText.Localize(purchase.Price.ToString("N0"));
        }
    }
}
