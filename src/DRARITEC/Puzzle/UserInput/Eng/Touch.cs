using UnityEngine;

namespace DRARITEC.Puzzle.UserInput.Eng
{
	/// <summary>
	/// One finger on the screen: where it is and how far it moved since the last frame.
	/// </summary>
	public class Touch
	{
		public Vector2 Position { get; set; }
		public Vector2 DeltaPosition { get; set; }
	}
}
