/*
 * Seven NewItems categories, from Album at 0 through FoodStores at 6.
 */
namespace MyBear.NewItems
{
	public enum Categories
	{
		Album,
		CustomizationItems,
		PlayRoom,
		Kitchen,
		Bathroom,
		Bedroom,
		FoodStores
	}
}
