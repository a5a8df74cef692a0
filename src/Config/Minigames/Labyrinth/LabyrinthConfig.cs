/*
 * Holds labyrinth settings as nested lists, where each level holds sublevels with their own coin,
 * key and completion scores and mistake limit.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Config.Minigames.Labyrinth
{

    public class LabyrinthConfig : ScriptableObject
	{
		public List<LabyrinthLevel> Levels = new List<LabyrinthLevel>();

		public float CoinFlightTime;
		public float BarChangeTime;
    }

	[System.Serializable]
	public class LabyrinthLevel
	{
		public List<LabyrinthSublevel> Sublevels;
	}

	[System.Serializable]
	public class LabyrinthSublevel
	{
		public int CoinScore;
		public int KeyScore;

		public int CompletionScore;

		public int MistakesCount;
    }
}
