/*
 * Declares MapOptionView as a plain class with no members.
 */
namespace MyBear.UI.View.Map
{
	public class MapOptionView
	{
	}
}
