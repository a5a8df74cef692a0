/*
 * A global shader tint and whether it multiplies the colours (otherwise it is applied as normal).
 */
using System;
using UnityEngine;

namespace MyBear.Config.DayNight
{
    [Serializable]
    public class ColorParameter
    {
        public Color Color;
        public bool Multiply;
    }
}
