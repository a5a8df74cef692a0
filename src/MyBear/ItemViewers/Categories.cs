/*
 * Ten item viewer categories, from Wallpaper at 0 through Skin at 9.
 */
namespace MyBear.ItemViewers
{
	public enum Categories
	{
		Wallpaper,
		Floor,
		Tablecloth,
		Linen,
		Window,
		Hat,
		Face,
		Body,
		Costume,
		Skin
	}
}
