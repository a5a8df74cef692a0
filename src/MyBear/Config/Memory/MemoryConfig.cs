/*
 * Holds memory-card minigame settings: animation timings, card sprites, per-level scoring and grid
 * sizes chosen by level ranges. A MemoryInterval maps a range of level numbers to a Width by
 * Height layout.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MyBear.Config.Memory
{

    public class MemoryConfig : ScriptableObject
    {
        public float CardUnrevealDuration;
        public float CardDisappearDuration;

        public float FadeInDuration = 2f;
        public float CoinDuration = 1f;

        public float CardRotationInterval = 0.1f;
        public float CardRotationDuration = 0.5f;
        public float CardRotationAngle = 30f;

        public float MinicardFadeInDuration = 0.1f;
        public float ScoreDuration = 0.2f;

        public float MoneyDuration = 0.2f;
        public float MoneyPulseDuration = 0.3f;
        public float MoneyPulseScale = 1.5f;

		public List<Sprite> Images;
		public List<SpritePlus> SpritesPlus;

		public List<MemoryLevel> MemoryLevels;

		public List<MemoryInterval> Intervals;
	}

	[System.Serializable]
	public class MemoryInterval
	{
		public int StartLevel;
		public int EndLevel;

		public int Width;
		public int Height;

		/// <summary>
		/// Both bounds are inclusive, so StartLevel 3 and EndLevel 5 contain levels 3, 4 and 5; if
		/// StartLevel exceeds EndLevel nothing matches.
		/// </summary>
		public bool ContainsLevel(int level)
		{
			return level >= StartLevel && level <= EndLevel;
		}
	}

	[System.Serializable]
	public class MemoryLevel
	{
		public int Mistakes;
		public int Points;
		public int SoftMoney;

		public int SymbolMistakes;
		public int SymbolPoints;
		public int SymbolMoney;

        public int PlusCard;

        public List<int> Symbols = new List<int>();
    }

    [System.Serializable]
    public class SpritePlus
    {
        public Sprite Sprite;

        public int Value;

        /// <summary>
        /// New entries start with Value 1 instead of the int default of 0.
        /// </summary>
        public SpritePlus()
        {
            Value = 1;
        }
    }
}
