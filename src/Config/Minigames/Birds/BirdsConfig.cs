/*
 * Holds the birds minigame tuning and can rebuild itself as a sped-up copy of another config.
 * UpdateConfig reads every field from a source config and divides most durations by a multiplier.
 * Counts, the flight parameter, the end-game pause and the tutorial times are copied unchanged.
 * Shake parameters and hole pauses get fresh objects, but the level list is shared with the
 * source.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Config.Minigames.Birds
{

	[System.Serializable]
	public class BirdsConfig : ScriptableObject {
	    public float GameStepTime;
		public float ImmortalTime;
	    public int FatalMistakesCount;

		public float SweetFlightTime;
		public float SweetFlightTimeParameter;

	    public float RewardTime;

	    public float BirdShowTime;
	    public float BirdAwaitTime;
	    public float BirdEatTime;
	    public float BirdHideTime;
	    public float BirdSadHideTime;

	    public float BarChangeTime;
        public float EndGamePause;

        public float BalloonShowTime;
	    public float BalloonFlightTime;

	    public float BalloonTearTime;

        public float BoxFallTime;

	    public float CoinFlightTime;

        public float TutorialSweetTime;
	    public float TutorialBirdTime;

        public ShakeParams ShakeParams;

		public List<HolePause> HolePauses;

		public List<BirdsLevel> Levels;

        /// <summary>
        /// Divides each scaled duration by multiplier, so a multiplier of 2 turns a GameStepTime of
        /// 1.0 into 0.5 and a BirdShowTime of 0.4 into 0.2; a multiplier of 0 gives infinite float
        /// values.
        /// </summary>
        public void UpdateConfig(BirdsConfig config, float multiplier)
        {
            GameStepTime = config.GameStepTime / multiplier;
            ImmortalTime = config.ImmortalTime / multiplier;
            FatalMistakesCount = config.FatalMistakesCount;

            SweetFlightTime = config.SweetFlightTime / multiplier;
            SweetFlightTimeParameter = config.SweetFlightTimeParameter;

            RewardTime = config.RewardTime / multiplier;

            BirdShowTime = config.BirdShowTime / multiplier;
            BirdAwaitTime = config.BirdAwaitTime / multiplier;
            BirdEatTime = config.BirdEatTime / multiplier;
            BirdHideTime = config.BirdHideTime / multiplier;
            BirdSadHideTime = config.BirdSadHideTime / multiplier;

            BarChangeTime = config.BarChangeTime / multiplier;
            EndGamePause = config.EndGamePause;

            BalloonShowTime = config.BalloonShowTime / multiplier;
            BalloonFlightTime = config.BalloonFlightTime / multiplier;

            BalloonTearTime = config.BalloonTearTime / multiplier;

            BoxFallTime = config.BoxFallTime / multiplier;

            CoinFlightTime = config.CoinFlightTime / multiplier;


            TutorialSweetTime = config.TutorialSweetTime;
            TutorialBirdTime = config.TutorialBirdTime;

            // Built as a new object so later edits here never reach the source config's shake
            // settings.
            ShakeParams = new ShakeParams
            {
                Duration = config.ShakeParams.Duration,
                Randomness = config.ShakeParams.Randomness,
                Strength = config.ShakeParams.Strength,
                Vibrato = config.ShakeParams.Vibrato,
            };

            // Each pause range is copied into a new HolePause with both bounds scaled, so Min 1.0
            // and Max 3.0 at multiplier 2 become 0.5 and 1.5; config.HolePauses must not be null
            // or the loop throws.
            HolePauses = new List<HolePause>();
            foreach (var holePause in config.HolePauses)
            {
                var newHolePause = new HolePause
                {
                    Min = holePause.Min / multiplier,
                    Max = holePause.Max / multiplier,
                };
                HolePauses.Add(newHolePause);
            }

            // Assigns the same list reference, so level data is not scaled and changes to either
            // config's levels appear in both.
            Levels = config.Levels;
        }
    }

    [System.Serializable]
	public class BirdsLevel
    {
        public float GameSpeedMultiplier;

        public int BirdStepCount;
        public int BirdScore;

        public int BalloonSoftReward;

        public int CompletionReward;

        public int CompletionTime;

		public int BirdWeight;

		public int BalloonWeight;
        public int BalloonStepCount;

        public int RedBalloonWeight;
        public int GreenBalloonWeight;

        public int BombBalloonWeight;
    }

    [System.Serializable]
    public class HolePause
    {
        public float Min;
        public float Max;
    }

    [System.Serializable]
    public class ShakeParams
    {
        public float Duration;
        public Vector3 Strength;
        public int Vibrato;
        public float Randomness;
    }
}
