/*
 * The coin burst of the bathroom rewards: how many coins, their spread and pace, how each coin flies,
 * spins and fades, and the coins each reward gives and where they appear.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Config.MyBearConfig.Coins
{
    public class CoinsConfig : ScriptableObject
    {
        public int Amount;
        public float Distance;
        public float SpawnPause;
        public float FlightDistance;
        public float RotationTime;
        public float FlightTime;
        public float FadeTime;
        public List<CoinsReward> Rewards = new List<CoinsReward>();
    }
}
