/*
 * Plays an effect and takes an action to call when the animation ends.
 */
using System;

namespace DRARITEC.Crafties.Animation
{
	public interface IEffect
	{
		void Play(Action onAnimationEnd);
	}
}
