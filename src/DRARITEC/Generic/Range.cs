/*
 * Ranges written in config cells as "min-max" (or a single number, min = max), either number with its own sign ("-5--3");
 * no number, an empty side or more than two numbers throws FormatException.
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

        // The separator is the first '-' after the first character: a leading minus, and one right after the separator, is a sign.
        internal static string[] Bounds(string s) {
            var t = s.Trim();
            var i = t.IndexOf('-', Math.Min(1, t.Length));
            var parts = i < 0 ? new[] { t } : new[] { t.Substring(0, i), t.Substring(i + 1) };
            if (Array.Exists(parts, p => p.Trim().Length == 0)) throw new FormatException("'" + s + "' is not min-max");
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
