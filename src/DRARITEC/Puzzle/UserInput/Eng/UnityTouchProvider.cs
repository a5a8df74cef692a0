using System.Collections.Generic;
using UnityEngine;

namespace DRARITEC.Puzzle.UserInput.Eng
{
	/// <summary>
	/// The device's touches as Input reports them in the current frame.
	/// </summary>
	internal class UnityTouchProvider : ITouchProvider
	{
		private readonly List<Touch> _touches = new List<Touch>();

		public IEnumerable<Touch> Touches
		{
			get { return _touches; }
		}

		public void Update()
		{
			_touches.Clear();
			for (var i = 0; i < Input.touchCount; i++)
			{
				var touch = Input.GetTouch(i);
				_touches.Add(new Touch { Position = touch.position, DeltaPosition = touch.deltaPosition });
			}
		}
	}
}
