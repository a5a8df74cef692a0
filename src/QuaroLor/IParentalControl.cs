/*
 * Shows a parental control prompt, with an event for confirmed age.
 */
using System;

namespace QuaroLor
{
	public interface IParentalControl
	{
		void ShowParentalControl();
		event Action AgeConfirmed;
	}
}
