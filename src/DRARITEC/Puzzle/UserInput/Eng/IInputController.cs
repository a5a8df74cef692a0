/*
 * Public contract giving Unity Touch values and an Update method.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DRARITEC.Puzzle.UserInput.Eng
{
	public interface IInputController
	{
		IEnumerable<Touch> Touches { get; }
		void Update();
	}
}
