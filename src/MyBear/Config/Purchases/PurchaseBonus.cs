/*
 * Currency added on top of a purchase when IsActive is set.
 */
using System;
using MyBear.Store;

namespace MyBear.Config.Purchases
{
	[Serializable]
	public class PurchaseBonus
	{
		public bool IsActive;
		public Currencies Currency;
		public int Money;
	}
}
