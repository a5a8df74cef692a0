/*
 * Holds the hint settings of the character parameters, how often (TimeInterval) and how long (Duration),
 * in seconds, the hint bubble shows, and the slider colours for critical and normal values. GetParametr
 * finds the hint of a parameter by its type.
 */
using System.Linq;
using MyBear.Character;
using UnityEngine;

namespace Config.MyBearConfig.Hints
{
    public class ParametrHintConfig : ScriptableObject
    {
        public ParametrHint FatigueHint;
        public ParametrHint PurityHint;
        public ParametrHint PurityFaceHint;
        public ParametrHint HappinessHint;
        public ParametrHint HungerHint;

        public float TimeInterval;
        public float Duration;

        public Color CriticalFront;
        public Color CriticalBack;
        public Color NormalFront;
        public Color NormalBack;

        public ParametrHint GetParametr(Parametr parametr)
        {
            return new[] {FatigueHint, PurityHint, PurityFaceHint, HappinessHint, HungerHint}
                .FirstOrDefault(h => System.Type.GetType(h.Type) == parametr.GetType());
        }
    }
}
