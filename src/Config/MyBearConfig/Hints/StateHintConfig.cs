/*
 * Holds the timing, in seconds, of the interactive-object highlights: how long one highlight plays, the
 * pause between highlights and the wait before a round starts.
 */
using UnityEngine;

namespace Config.MyBearConfig.Hints
{
    public class StateHintConfig : ScriptableObject
    {
        public float HintPlayTime;
        public float DelayTime;
        public float StartTime;
    }
}
