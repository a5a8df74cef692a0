/*
 * Balloon kinds Red, Green and Bomb, valued 0 to 2.
 */
using UnityEngine;

namespace MyBear.Minigames
{
	public enum BalloonType
	{
		Red, 
		Green,
		Bomb
	}
}
