/*
 * Ten environment values, from None at 0 through Empty at 9.
 */
namespace MyBear.Enums
{
	public enum EnviromentEnum
	{
		None,
		Kitchen,
		Playroom,
		Bathroom,
		Bedroom,
		Bath,
		Wath,
		Customroom,
		Grow,
		Empty
	}
}
