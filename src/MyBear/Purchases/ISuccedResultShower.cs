/*
 * Single-method contract to show a successful purchase result.
 */
namespace MyBear.Purchases
{
	public interface ISuccedResultShower
	{
		void ShowPurchaseResultSucceeded();
	}
}
