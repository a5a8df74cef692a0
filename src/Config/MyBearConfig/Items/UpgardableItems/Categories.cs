/*
 * Seventeen upgradable item categories, each named by item and then room, with implicit values 0
 * to 16 in declaration order.
 */
namespace Config.MyBearConfig.Items.UpgardableItems
{
	public enum Categories
	{
		Countertop_Kitchen,
		Window_Kitchen,
		Wallpapers_Kitchen,
		Tablecloth_Kitchen,
		Computer_Playroom,
		Album_Playroom,
		Window_Playroom,
		Floor_Playroom,
		Bathtub_Bathroom,
		Washbasin_Bathroom,
		Wallpapers_Bathroom,
		Floor_Bathroom,
		Bed_Bedroom,
		Lamp_Bedroom,
		Wallpapers_Bedroom,
		Bedding_Bedroom,
		Rug_PlayRoom
	}
}
