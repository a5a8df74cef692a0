/*
 * Two upgradable item kinds, Upg and Cst, valued 0 and 1.
 */
namespace Config.MyBearConfig.Items.UpgardableItems
{
	public enum ItemType
	{
		Upg,
		Cst
	}
}
