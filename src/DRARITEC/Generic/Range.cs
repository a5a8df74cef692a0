/*
 * Ranges written in config cells as "min-max" (or a single number, min = max); no number or more than two throws FormatException.
 */
using System;

namespace DRARITEC.Generic {
    public struct Range {
        public int Min;
        public int Max;

        public static Range Parse(string s) {
            var parts = Bounds(s);
            return new Range { Min = int.Parse(parts[0]), Max = int.Parse(parts[parts.Length - 1]) };
        }

        internal static string[] Bounds(string s) {
            var parts = s.Trim().Split(new[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length < 1 || parts.Length > 2) throw new FormatException("'" + s + "' is not min-max");
            return parts;
        }
    }

    public struct FloatRange {
        public float Min;
        public float Max;

        public static FloatRange Parse(string s) {
            var parts = Range.Bounds(s);
            return new FloatRange { Min = Generic.Parse.ToFloat(parts[0]), Max = Generic.Parse.ToFloat(parts[parts.Length - 1]) };
        }
    }
}
