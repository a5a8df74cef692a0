/*
 * Holds how the character parameters change: by pet action (ActionParametrs) and over time
 * (TimeParametrs).
 */
using System.Collections.Generic;
using UnityEngine;

namespace Config.MyBearConfig
{
    public class ParametrConfig : ScriptableObject
    {
        public List<ActionParametr> ActionParametrs;
        public List<TimeParametr> TimeParametrs;
    }
}
