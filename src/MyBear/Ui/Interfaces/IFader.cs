/*
 * Fade in and fade out calls, with a completion event for each.
 */
using System;

namespace MyBear.Ui.Interfaces
{
	public interface IFader
	{
		event Action FadeInComplete;
		event Action FadeOutComplete;
		void FadeIn();
		void FadeOut();
	}
}
