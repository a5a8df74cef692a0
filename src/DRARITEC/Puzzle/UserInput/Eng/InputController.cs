using System.Collections.Generic;
using UnityDI;

namespace DRARITEC.Puzzle.UserInput.Eng
{
	/// <summary>
	/// Hands on the touches of the registered touch provider, refreshed by Update once a frame.
	/// </summary>
	internal class InputController : IInputController
	{
		[Dependency]
		public ITouchProvider TouchProvider { get; set; }

		public IEnumerable<Touch> Touches
		{
			get { return TouchProvider.Touches; }
		}

		public void Update()
		{
			TouchProvider.Update();
		}
	}
}
