/*
 * Upgrade states Available, NotAvailable and InProgress, valued 0 to 2.
 */
namespace MyBear.Enums
{
	public enum UpgradeStateEnum
	{
		Available,
		NotAvailable,
		InProgress
	}
}
