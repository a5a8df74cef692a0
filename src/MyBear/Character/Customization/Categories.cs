/*
 * Four character customization slots: Hat, Face, Body and Skin.
 */
namespace MyBear.Character.Customization
{
	public enum Categories
	{
		Hat,
		Face,
		Body,
		Skin
	}
}
