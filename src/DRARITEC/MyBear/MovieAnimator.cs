/*
 * An animated part of the intro movie. StartMovie sets the given animator flag, which starts the
 * part's movie animation.
 */
using DRARITEC.Animation;

namespace DRARITEC.MyBear
{
	public class MovieAnimator : BaseAnimationController
	{
		public void StartMovie(string key)
		{
			Handler[key] = true;
		}
	}
}
