/*
 * Extension helpers for the game's UI and store code; the callback helpers call a delegate only
 * when it is non-null, so unassigned events need no checks at the call site. SubtractInRange steps
 * a value backwards cyclically, and DebugLog tags messages with the caller's runtime type name.
 * ToLevelInfo and ToIPurchaseable branch on UpgradeItem versus CustomizationItem and throw for any
 * other item type.
 */
using Assets.Scripts.Store;
using BlockHandler;
using Config.MyBearConfig;
using Config.MyBearConfig.Items.UpgardableItems;
using Config.MyBearConfig.UpgardableItems;
using MyBear.Store;
using MyBear.UI.View;
using System;
using UnityEngine;
namespace MyBear.Extension
{
	public static class Extension
	{
		public static void SafeInvoke(this Action target)
		{
			if (target != null)target();
		}
		public static void SafeInvoke<T0>(this Action<T0> target, T0 arg)
		{
			if (target != null)target(arg);
		}
		public static void SafeInvoke<T0,T1>(this Action<T0,T1> target, T0 arg0, T1 arg1)
		{
			if (target != null)target(arg0,arg1);
		}
		public static void SafeInvoke<T0,T1,T2>(this Action<T0,T1,T2> target, T0 arg0, T1 arg1, T2 arg2)
		{
			if (target != null)target(arg0,arg1,arg2);
		}
		public static int SubtractInRange(this int value, int subtrValue, int rangeValue)
		{
			// Reduces value to its remainder in the range, then subtracts and wraps once. Example:
			// value 7, subtract 3, range 5 gives 2, then -1, then 4. A zero rangeValue throws
			// DivideByZeroException.
			int div = value / rangeValue;
			value -= div * rangeValue;
			int result = value - subtrValue;
			if (result < 0) result = rangeValue + result;
			if (result >= rangeValue) result -= rangeValue;
			return result;
		}
		public static void DebugLog(this object caller, string message, object value)
		{
			// caller must be non-null, since GetType is called on it.
			Debug.Log("[" + caller.GetType().Name + "] :  " + message + " " + value);
		}
		public static Categories Category(this UnityEngine.UI.Button button)
		{
			// GetComponent returns null when the button has no UpgradeViewButton, so reading
			// Category then throws.
			return button.GetComponent<UpgradeViewButton>().Category;
		}
		public static ILevelInfo ToLevelInfo(this EnvironmentItem item)
		{
			if (item is UpgradeItem)
			{
				return new LevelInfo(item.Level, new MyBear.Store.Purchase((item as UpgradeItem).FastPrice.Price,(item as UpgradeItem).FastPrice.Currency));
			}
			if (item is CustomizationItem)
			{
				return new LevelInfo(item.Level,
				                     new MyBear.Store.Purchase((item as CustomizationItem).CurrencyPrice.Price,
				                                               (item as CustomizationItem).CurrencyPrice.Currency));
			}
			throw new NullReferenceException();
		}
		public static IPurchaseable ToIPurchaseable(this EnvironmentItem item, Currencies currencies, bool timegrade)
		{
			if (item is UpgradeItem)
			{
				CurrencyPrice price = null;
				// Hard uses TimeFastPricre when timegrade is set and FastPrice otherwise; Soft
				// uses LongPrice.
				switch (currencies)
				{
					case Currencies.Hard:
						price = timegrade ? (item as UpgradeItem).TimeFastPricre : (item as UpgradeItem).FastPrice;
						break;
					case Currencies.Soft:
						price = (item as UpgradeItem).LongPrice;
						break;
					case Currencies.Video:
						break;
				}
				return new Purchase(price.Price, price.Currency);
			}
			if (item is CustomizationItem)
			{
				return new Purchase((item as CustomizationItem).CurrencyPrice.Price,
			                                  (item as CustomizationItem).CurrencyPrice.Currency);
			}
			throw new NullReferenceException();
		}
	}
}
