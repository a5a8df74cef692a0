/*
 * Turns completed store purchases into game-state changes once Init has subscribed to the in-app
 * controller. The purchase config is looked up by id. A failure shows an error window. A success
 * grants any bonus money, sends analytics, applies type-specific rewards, marks the id in
 * PlayerPrefs, raises PurchaseProcessCompleted and saves. A PlayerPrefs key equal to the purchase
 * id records that the product was bought before. OnPurchaseRestored reapplies only the multiplier
 * and clothing-item effects and grants no currency.
 */
using System;
using System.Linq;
using MyBear.Config.Purchases;
using MyBear.Extension;
using MyBear.Game;
using MyBear.Stat;
using UnityDI;
using UnityEngine;

namespace MyBear.Purchases
{
    
    public class PurchasesSucceedController : DependencyObject
    {
        
        /// <summary>
        /// Raised with the purchase id after every reward and PlayerPrefs mark are applied, just
        /// before saving.
        /// </summary>
        public event Action<string> PurchaseProcessCompleted;

        [Dependency]
        public GameState.GameStateProvider GameStateProvider { get; set; }
        [Dependency]
        public Inap.InappController InappController { get; set; }
        [Dependency]
        public UI.ConfigProviderProxy ConfigProviderProxy { get; set; }
        [Dependency]
        public MessageWindowController MessageWindowController { get; set; }

        private Store.Money Money
        { get { return GameStateProvider.GameState.Money; } }
        

        /// <summary>
        /// Must be called once before purchases complete; calling it again adds a second
        /// subscription and each result is handled twice.
        /// </summary>
        public void Init()
        {
            InappController.PurchaseProcessCompleted += OnPurchaseProcessCompleted;
        }

        void OnPurchaseProcessCompleted(PurchaseResult result, string purchaseId)
        {
            // An id missing from config is logged and ignored, even for a successful purchase.
            var purchase = ConfigProviderProxy.ConfigProvider.ConfigPurchases.Purchases.FirstOrDefault(p => p.Id == purchaseId);
            if (purchase==null)
            {
                Debug.LogError("Can't find purchase with id "+purchaseId);
                return;
            }

            // Any result other than Failed or Succeeded is ignored without a message.
            if (result==PurchaseResult.Failed)
            {
                MessageWindowController.ShowMessageWindow(SysteMessageType.Error, SysteMessageType.BuyError);
            }
            else if(result==PurchaseResult.Succeeded)
            {
                OnPurchaseSucceed(purchase);
            }
        }
        
        void OnPurchaseSucceed(Purchase purchase)
        {
            // The bonus is independent of the purchase type and is added before the type-specific
            // rewards.
            if (purchase.Bonus.IsActive)
                Money.AddMoney(purchase.Bonus.Currency, purchase.Bonus.Money);
            // Checked before the key is set below, so IAP_First is sent only the first time this
            // id succeeds.
            if (!PlayerPrefs.HasKey(purchase.Id))
            {
                StatSender.SendEvent(GameEvents.IAP_First, new StatEvent(purchase.EventName));    
            }
            StatSender.SendEvent(GameEvents.IAP, new StatEvent(purchase.EventName));
            StatSender.SendEvent(GameEvents.IAP_Level, new StatEvent(purchase.EventName, GameStateProvider.CurrentLevel.ToString()));
            GameStateProvider.GameState.IsAnyPurchaseSucceeded = true;

            // Must run before the PlayerPrefs mark below, because the hard-money reward reads the
            // same key to detect a first purchase.
            OnSpecificPurchaseSucceeded(purchase);
            
            PlayerPrefs.SetInt(purchase.Id,1);
            PurchaseProcessCompleted.SafeInvoke(purchase.Id);
            
            // Runs after every change above, so they are persisted together.
            SaveController.SaveState();
        }
        

        /// <summary>
        /// Hard-money purchases match neither check, so restoring never grants currency.
        /// </summary>
        public void OnPurchaseRestored(MyBear.Config.Purchases.Purchase purchase)
        {
            var purchaseMulti = purchase as MyBear.Config.Purchases.PurchaseMinigamesSoftMultiplier;
            if (purchaseMulti != null)
            {
                SetMinigamesSoftMultipler(purchaseMulti);
                return;
            }

            var purchaseItem = purchase as MyBear.Config.Purchases.PurchaseCustomizationItem;
            if (purchaseItem != null)
            {
                SetCustomizationItemsAvailable(purchaseItem);
                return;
            }
        }

        /// <summary>
        /// Checks types in order and applies only the first match; other purchase types get only
        /// the bonus and analytics.
        /// </summary>
        void OnSpecificPurchaseSucceeded(Purchase purchase)
        {
            var purchaseHard = purchase as MyBear.Config.Purchases.PurchaseHardMoney;
            if (purchaseHard != null)
            {
                OnPurchaseHardMoneySucceeded(purchaseHard);
                return;
            }

            var purchaseMulti = purchase as MyBear.Config.Purchases.PurchaseMinigamesSoftMultiplier;
            if (purchaseMulti != null)
            {
                OnPurchaseMinigameSoftMultiplierSucceeded(purchaseMulti);
                return;
            }

            var purchaseItem = purchase as MyBear.Config.Purchases.PurchaseCustomizationItem;
            if (purchaseItem != null)
            {
                OnPurchaseCustomizationItemSucceeded(purchaseItem);
                return;
            }
        }

        void OnPurchaseHardMoneySucceeded(PurchaseHardMoney purchase)
        {
            // The multiplier applies only before this id is marked: with Money 100 and
            // FirstPurchaseMultiplier 2, the first buy adds 200 and later buys add 100.
            int multiplier = PlayerPrefs.HasKey(purchase.Id) ? 1 : purchase.FirstPurchaseMultiplier;
            Money.AddMoney(Store.Currencies.Hard, purchase.Money * multiplier);
        }

        void OnPurchaseMinigameSoftMultiplierSucceeded(PurchaseMinigamesSoftMultiplier purchase)
        {
            SetMinigamesSoftMultipler(purchase);
        }

        void SetMinigamesSoftMultipler(PurchaseMinigamesSoftMultiplier purchase)
        {
            GameStateProvider.GameState.MinigamesParams.SoftMultiplier = purchase.SoftMultiplier;
        }

        void OnPurchaseCustomizationItemSucceeded(PurchaseCustomizationItem purchase)
        {
            Money.AddMoney(Store.Currencies.Hard, purchase.MoneyHard);
            Money.AddMoney(Store.Currencies.Soft, purchase.MoneySoft);
            GameStateProvider.GameState.AlbumParams.AddStickerPacks(purchase.StickerPackCount);
            SetCustomizationItemsAvailable(purchase);
        }

        /// <summary>
        /// Ids already available are skipped, so restoring or buying again doesn't duplicate them.
        /// AddNewItem runs only for newly added ids.
        /// </summary>
        void SetCustomizationItemsAvailable(PurchaseCustomizationItem purchase)
        {
            var clothParams = GameStateProvider.GameState.ItemsParams.ClothesParams;
            foreach (var id in purchase.ItemIds)
            {
                if(clothParams.AvailableItems.Contains(id))
                    continue;
                
                clothParams.AvailableItems.Add(id);
                clothParams.AddNewItem(id);
            }
        }
    }
}
