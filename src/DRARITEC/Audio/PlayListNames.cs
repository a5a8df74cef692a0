/*
 * Four playlist names, Default, Memory, Moles and Labyrinth, valued 0 to 3.
 */
using System;

namespace DRARITEC.Audio
{
	public enum PlayListNames
	{
		Default,
		Memory,
		Moles,
		Labyrinth
	}
}
