/*
 * Hint settings of one character parameter: Type names its parameter class (full name, e.g.
 * "MyBear.Character.Hunger"), CritValue is the value at or below which it counts as low, and the low
 * parameter with the lowest Priority is hinted first.
 */
using System;

namespace Config.MyBearConfig.Hints
{
    [Serializable]
    public class ParametrHint
    {
        public string Type;
        public int CritValue;
        public int Priority;
    }
}
