/*
 * Describes how one parameter (Type: full class name) changes over time: every Time seconds it changes
 * by Delta, or DeltaSleeping while the character sleeps; the Background deltas apply per Time seconds
 * the game spent in the background.
 */
using System;

namespace Config.MyBearConfig
{
    [Serializable]
    public class TimeParametr
    {
        public string Type;
        public float Time;
        public float Delta;
        public float DeltaSleeping;
        public float DeltaBackground;
        public float DeltaSleepingBackground;
    }
}
