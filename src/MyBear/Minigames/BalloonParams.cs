/*
 * Settings and callbacks passed down to a spawned Balloon and its parts. BalloonsController.Spawn
 * fills in BalloonType before calling Balloon.Init.
 */
using System;
using Config.Minigames.Birds;

namespace MyBear.Minigames
{
    public class BalloonParams
    {
        public BirdsConfig Config;
        public int LevelIndex;
        public Hole Hole;
        public BalloonType BalloonType;

        public Action<Balloon> OnFlightCompleted;
        public Action<Balloon> OnFlightBegan;
        public Action<Balloon> OnLastHitStarted;
        public Action<Balloon> OnGiftFlightCompleted;
        
        public bool IsTutorial;
    }
}
