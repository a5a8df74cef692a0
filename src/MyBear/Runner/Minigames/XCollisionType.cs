/*
 * Horizontal collision kinds LeftHit, Straight and RightHit, valued 0 to 2.
 */
namespace MyBear.Runner.Minigames
{
	public enum XCollisionType
	{
		LeftHit,
		Straight,
		RightHit
	}
}
