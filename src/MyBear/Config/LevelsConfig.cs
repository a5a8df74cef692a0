/*
 * Level settings: every level with its XP threshold and rewards, the last playable level, the map's
 * text colours and border levels (where the clouds move on), the order of reward rows in the
 * level window, the experience slider's animation and whether level chests are given on Android.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MyBear.Config
{
    public class LevelsConfig : ScriptableObject
    {
        public List<Level> Levels;
        public Level MaxLevel;

        public Color ColorTextReceived;
        public Color ColorTextNonReceived;
        public List<int> BorderLevels;

        public List<GettingLevel.Categories> Rewards;

        public bool ExpSliderTime;
        public float Miliseconds;
        public float Velocity;
        public float Acceleration;

        public bool GetChestsAndroid;

        public IEnumerable<int> GetBorderLevelValues()
        {
            return BorderLevels;
        }
    }
}
