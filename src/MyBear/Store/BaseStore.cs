/*
 * Base purchase flow: Buy asks the shared game state's Money to subtract the item's price in its
 * currency; on success it runs the caller's callback, then the OnPurchaseSuccess hook subclasses
 * override, otherwise it raises OnNotEnoughCurrency with currency, price and the soft-by-hard
 * callback for a listener to handle.
 */
using System;
using Assets.Scripts.Store;
using MyBear.Extension;
using MyBear.Game;
using MyBear.ScriptableObjects;

namespace MyBear.Store
{
	public abstract class BaseStore : DependencyObject
	{
		protected MyBear.GameState.GameState GameState;
		protected ConfigProvider Config;

		protected BaseStore(ConfigProvider configProvider, MyBear.GameState.GameState gameState)
		{
			GameState = gameState;
			Config = configProvider;
		}

		public event Action<Currencies, int, Action> OnNotEnoughCurrency;

		public virtual BuyResult Buy(IPurchaseable purchaseable, Action softByHardCallback = null, Action succedCallback = null)
		{
			int rest;
			if (GameState.Money.SubstractMoney(purchaseable.Currency, purchaseable.Price, out rest))
			{
				succedCallback.SafeInvoke();
				OnPurchaseSuccess(purchaseable);
				return new BuyResult { Succed = true };
			}

			OnNotEnoughCurrency.SafeInvoke(purchaseable.Currency, purchaseable.Price, softByHardCallback);
			return new BuyResult { Succed = false };
		}

		protected virtual void OnPurchaseSuccess(IPurchaseable purchaseable)
		{
		}

		public class BuyResult
		{
			public bool Succed;
			/// <summary>
			/// Buy never changes this from true.
			/// </summary>
			public bool HideCurrentWindow = true;
		}
	}
}
