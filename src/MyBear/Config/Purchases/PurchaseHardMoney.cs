/*
 * A pack of hard currency; the very first purchase of the pack gives Money times FirstPurchaseMultiplier.
 */
namespace MyBear.Config.Purchases
{
	public class PurchaseHardMoney : Purchase
	{
		public int Money;
		public int FirstPurchaseMultiplier = 1;
	}
}
