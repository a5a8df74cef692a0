/*
 * Holds the fast energy-potion button setting: the button shows when Fatigue is at or below this value.
 */
using UnityEngine;

namespace MyBear.Config
{
    public class FastUsageConfig : ScriptableObject
    {
        public float Fatigue;
    }
}
