/*
 * Minutes of play or absence that earn one free chest.
 */
using UnityEngine;

namespace Config.MyBearConfig.TimeReward
{
    public class TimeChestConfig : ScriptableObject
    {
        public int AndroidTime;
    }
}
