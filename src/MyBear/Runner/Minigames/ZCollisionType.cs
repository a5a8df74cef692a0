/*
 * Depth collision positions Ahead, Normal and Behind, valued 0 to 2.
 */
namespace MyBear.Runner.Minigames
{
	public enum ZCollisionType
	{
		Ahead,
		Normal,
		Behind
	}
}
