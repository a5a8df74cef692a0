/*
 * The rocket debris of the intro movie; all its behaviour comes from MovieAnimator.
 */
namespace DRARITEC.MyBear.Movie
{
	public class DebrisAnimationController : MovieAnimator
	{
	}
}
