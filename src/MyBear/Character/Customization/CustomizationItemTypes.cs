/*
 * Customization item kinds Free, Hard and Soft, valued 0 to 2.
 */
namespace MyBear.Character.Customization
{
	public enum CustomizationItemTypes
	{
		Free,
		Hard,
		Soft
	}
}
