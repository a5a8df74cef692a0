/*
 * Item block statuses NonPurchasable, Blocked and Available, valued 0 to 2.
 */
namespace MyBear.UI.View.Customization
{
	public enum ItemBlockStatus
	{
		NonPurchasable,
		Blocked,
		Available
	}
}
