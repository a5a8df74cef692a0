/*
 * Sells food items through the base store. When a buy succeeds, it sends the item's stat event and
 * publishes a ConsumableItem with ConsumeEnum.Add on ConsumableFactory's Eatable subject, so
 * subscribers add the food to the player's stock.
 */
namespace MyBear.Store
{
    using System;
    using System.Collections.Generic;
    using Assets.Scripts.Store;
    using Consumable;
    using Enums;
    using Eat;
    using Extension;
    using GameState;
    using ScriptableObjects;
    using UnityDI;
    using UniRx;
    using UnityEngine;

    public class FoodStore : BaseStore
    {
        public FoodStore(GameState gameState, ConfigProvider configProvider)
            : base(configProvider, gameState)
        {
        }

        [Dependency]
        public ConsumableFactory ConsumableFactory { get; set; }

        public List<FoodStoreSettings> ProductsAdapter
        {
            get { return Config.EatConfig.FoodStores; }
        }

        public override BuyResult Buy(IPurchaseable purchaseable, Action softByHardCallback = null, Action succedCallback = null)
        {
            // The base buy receives this wrapper as its second argument. The wrapper records the
            // food first and only then runs the caller's softByHardCallback.
            Action action = () =>
            {
                OnPurchaseSuccess(purchaseable);
                softByHardCallback.SafeInvoke();
            };
            return base.Buy(purchaseable, action, succedCallback);
        }

        protected override void OnPurchaseSuccess(IPurchaseable purchaseable)
        {
            Eatable eatable = purchaseable as Eatable;
            if (eatable == null)
            {
                Debug.LogError("[FoodStore::OnPurchaseSuccess] Purchaseable is not an eatable. Ignoring.");
                return;
            }

            StatSender.SendEvent(purchaseable, eatable.StatEvent);
            AddEatable(eatable);
        }

        private void AddEatable(Eatable eatable)
        {
            // The subject is looked up by the Eatable type, so only consumers of that type receive
            // the added item.
            ConsumableFactory.GetSubject(typeof (Eatable)).OnNext(new ConsumableItem(eatable, ConsumeEnum.Add));
        }
    }
}
