/*
 * One coin reward of a bathroom tool: how many coins a full clean pays and where its coin burst
 * appears in the world.
 */
using System;
using UnityEngine;

namespace Config.MyBearConfig.Coins
{
    [Serializable]
    public class CoinsReward
    {
        public enum Type
        {
            Soap,
            Shower,
            Cleaner,
            Brush
        }

        public Type RewardType;
        public int Amount;
        public Vector3 Place;
    }
}
