/*
 * Eight runner animation values stored as a byte, from IsIdle at 0 to IsCrash at 7.
 */
namespace MyBear.Runner
{
	public enum TypeAnim : byte
	{
		IsIdle,
		IsRun,
		IsJump,
		IsFall,
		IsRight,
		IsLeft,
		IsHill,
		IsCrash
	}
}
