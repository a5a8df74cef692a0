/*
 * Three WallCrasher values, Small, Big and All, valued 0 to 2.
 */
namespace MyBear.Runner
{
	public enum WallCrasher
	{
		Small,
		Big,
		All
	}
}
