/*
 * Exposes a read-only joystick Vector2 for labyrinth control.
 */
using UnityEngine;

namespace MyBear.Minigames
{
	public interface ILabyrinthControl
	{
		Vector2 JoystickVector { get; }
	}
}
