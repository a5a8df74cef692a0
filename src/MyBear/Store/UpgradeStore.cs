/*
 * Sells environment items through the base store and decides how each one is granted. An
 * UpgradeItem paid with soft currency is not unlocked at once: it becomes a timed upgrade handled
 * by TimeUpgradeController. Hard currency unlocks it immediately, and when timeGrade is set it
 * finishes a running timed upgrade. Other items are made available directly. Granting logic
 * appears both in the callback passed to the base Buy and in HandleResult, which runs after a
 * successful Buy.
 */
using System;
using Assets.Scripts.Store;
using Config.MyBearConfig;
using Config.MyBearConfig.Items.UpgardableItems;
using Config.MyBearConfig.UpgardableItems;
using DRARITEC;
using MyBear.Extension;
using MyBear.GameState;
using MyBear.ScriptableObjects;
using MyBear.Stat;
using MyBear.TimeUtils;
using MyBear.Upgrades;
using UnityDI;
using UnityEngine;
using UnityUi.Localization;

namespace MyBear.Store
{
    public class UpgradeStore : BaseStore
    {
        [Dependency]
        public TimeUpgradeController TimeUpgradeController { get; set; }

        [Dependency]
        public GameStateProvider GameStateProvider { get; set; }
        [Dependency]
        public NewGradeEffectHandler NewGradeEffectHandler { get; set; }

        public UpgradeStore(GameState.GameState gameState, ConfigProvider configProvider) : base(configProvider, gameState)
        {
        }

        public BuyResult Buy(EnvironmentItem item, Currencies currencies,  Action callback, bool timeGrade = false)
        {
                // The lambda holds the granting steps and the caller's callback, and runs only
                // when the base store invokes it.
                var buyResult = Buy(item.ToIPurchaseable(currencies, timeGrade), () =>
                {
                    if (item is UpgradeItem && currencies == Currencies.Soft)
                    {
                        StatSender.SendEvent(GameEvents.Hard_to_Soft, item.StatEvent, GameEventsGrades.Time.ToString());
                        TimeUpgradeController.AddUpgrade(item);
                    }
                    else
                        AddItemToAvailable(item);
                    
                    if (timeGrade)
                    {
                        StatSender.SendEventGrade(currencies, item.StatEvent, GameEventsGrades.End);
                        TimeUpgradeController.RemoveGrade(item);
                    }
                    else
                        StatSender.SendEventGrade(currencies, item.StatEvent, GameEventsGrades.Simple);

                    callback.Invoke();
                });

            HandleResult(item, currencies, buyResult, timeGrade);
            // Finishing a timed upgrade early keeps the current window open; every other purchase
            // asks to close it.
            return new BuyResult{Succed = buyResult.Succed, HideCurrentWindow = !timeGrade};
        }

        private void HandleResult(EnvironmentItem item, Currencies currencies, BuyResult buyResult, bool timegrade = false)
        {
            if (buyResult.Succed)
            {
                if (item is UpgradeItem)
                {
                    switch (currencies)
                    {
                        // With timegrade, hard currency ends a running timed upgrade. The item
                        // leaves the timer list and is made available now. Its scheduled timer
                        // action may still fire, but TimeUpgradeController.Unlock returns early
                        // for items already available.
                        case Currencies.Hard:
                            if (timegrade)
                            {
                                StatSender.SendEventGrade(currencies, item.StatEvent, GameEventsGrades.End);
                                TimeUpgradeController.RemoveGrade(item);
                            }
                            else
                                StatSender.SendEventGrade(currencies, item.StatEvent, GameEventsGrades.Simple);

                            AddItemToAvailable(item);
                            break;
                        // Soft currency starts the timer; the item is unlocked only when
                        // TimeUpgradeController's scheduled action fires.
                        case Currencies.Soft:
                            StatSender.SendEventGrade(currencies, item.StatEvent, GameEventsGrades.Time);
                            TimeUpgradeController.AddUpgrade(item);
                            break;
                    }
                }
                else
                    AddItemToAvailable(item);
            }
        }

        /// <summary>
        /// Unlocking always pairs adding the item with its experience bonus, matching
        /// TimeUpgradeController.Unlock.
        /// </summary>
        private void AddItemToAvailable(EnvironmentItem item)
        {
            GameStateProvider.GameState.UpgradeParams.AddAvailableItem(item);
            GameStateProvider.Experience.AddBonus(item.ExperienceBuy);
        }

        /// <summary>
        /// Passes no callback and never treats the purchase as a time grade, so the window is
        /// always hidden.
        /// </summary>
        public BuyResult BuyFromLevel(EnvironmentItem item, IPurchaseable purchaseable)
        {
            var buyResult = Buy(purchaseable, null);
            HandleResult(item, purchaseable.Currency, buyResult);
            return new BuyResult{Succed = buyResult.Succed, HideCurrentWindow = true};
        }
    }
}
