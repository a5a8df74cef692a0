/*
 * Five GettingLevel categories, from StickerBoosters at 0 through AgeIncrease at 4.
 */
namespace MyBear.GettingLevel
{
	public enum Categories
	{
		StickerBoosters,
		Food,
		CustomizationItems,
		EnvironmentItems,
		AgeIncrease
	}
}
