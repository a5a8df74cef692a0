/*
 * Internal contract with the same Touches and Update shape as IInputController.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DRARITEC.Puzzle.UserInput.Eng
{
	internal interface ITouchProvider
	{
		IEnumerable<Touch> Touches { get; }
		void Update();
	}
}
