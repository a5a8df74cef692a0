/*
 * Exposes a WallCrasher enum value: Small, Big or All.
 */
namespace MyBear.Runner
{
	public interface IWallCrasher
	{
		WallCrasher WallCrasher { get; }
	}
}
