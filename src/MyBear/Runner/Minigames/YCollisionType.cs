/*
 * Vertical collision bands Top, Middle and Bottom, valued 0 to 2.
 */
namespace MyBear.Runner.Minigames
{
	public enum YCollisionType
	{
		Top,
		Middle,
		Bottom
	}
}
