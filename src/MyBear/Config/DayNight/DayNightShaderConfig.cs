/*
 * Day and night tint of the scene shaders and the time the change between them takes.
 */
using UnityEngine;

namespace MyBear.Config.DayNight
{
    public class DayNightShaderConfig : ScriptableObject
    {
        public float Duration;
        public ColorParameter ColorParameterDay;
        public ColorParameter ColorParameterNight;
    }
}
