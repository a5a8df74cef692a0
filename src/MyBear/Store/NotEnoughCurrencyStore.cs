/*
 * Attempts a purchase through the base store and runs the caller's follow-up action only when that
 * purchase succeeds, then reports the outcome as a new result.
 */
using Assets.Scripts.Store;
using MyBear.Extension;
using MyBear.ScriptableObjects;
using System;

namespace MyBear.Store
{
    public class NotEnoughCurrencyStore : BaseStore
    {
        public NotEnoughCurrencyStore(ConfigProvider configProvider, GameState.GameState gameState) : base(configProvider, gameState)
        {

        }
        public BuyResult Buy(IPurchaseable purchaseable, Action buyAction)
        {
            BuyResult buyResult = Buy(purchaseable, null, null);
            if (buyResult.Succed)
            {
                buyAction.SafeInvoke();
                // The new result sets only Succed, so nothing else from the base result is passed
                // on.
                return new BuyResult() { Succed = true };
            }

            return new BuyResult() { Succed = false };
        }
    }
}
