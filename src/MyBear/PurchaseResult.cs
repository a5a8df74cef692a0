/*
 * How an in-app purchase ended.
 */
namespace MyBear
{
	public enum PurchaseResult
	{
		Succeeded,
		Failed,
		Canceled
	}
}
