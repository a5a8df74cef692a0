/*
 * Small extensions on strings, numbers, delegates and sequences.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DRARITEC.Generic.Extensions {
    public static class CommonExtensions {
        public static bool IsBlank(this string s) {
            // Whitespace-only strings count as blank too: "  " trims to length 0. Null is caught
            // before Trim runs.
            return string.IsNullOrEmpty(s) || s.Trim().Length == 0;
        }

        public static bool IsEmpty(this string s) {
            return string.IsNullOrEmpty(s);
        }

        public static bool IsNotEmpty(this string s) {
            return !string.IsNullOrEmpty(s);
        }

        /// <summary>
        /// Only one prefix is removed: "abab" minus "ab" gives "ab".
        /// </summary>
        public static string TrimStart(this string s, string prefix, StringComparison comparison) {
            return s.StartsWith(prefix, comparison) ? s.Substring(prefix.Length) : s;
        }

        /// <summary>The fractional part: 2.75 gives 0.75.</summary>
        public static float Fpart(this float f) {
            // Floor rounds down, so negative input also lands in [0, 1): -2.25 gives 0.75.
            return f - (float) Math.Floor(f);
        }

        public static void Dispatch(this Action action) {
            // A null delegate, one with no subscribers, is skipped.
            if (action != null) action();
        }

        public static void Dispatch<T>(this Action<T> action, T arg) {
            if (action != null) action(arg);
        }

        public static void Dispatch<T1, T2>(this Action<T1, T2> action, T1 arg1, T2 arg2) {
            if (action != null) action(arg1, arg2);
        }

        public static void ForEach<T>(this IEnumerable<T> items, Action<T, int> action) {
            var i = 0;
            foreach (var item in items) action(item, i++);
        }

        public static IEnumerable<TResult> Map<T, TResult>(this IEnumerable<T> items, Func<T, TResult> map) {
            return items.Select(map);
        }

        /// <summary>A random element, or default when there is none.</summary>
        public static T RandomElement<T>(this IEnumerable<T> items) {
            // A list is indexed as it stands, and any other sequence is copied once. The int Range
            // excludes its upper bound, so the index runs from 0 to Count - 1.
            var list = items as IList<T> ?? items.ToList();
            return list.Count == 0 ? default(T) : list[UnityEngine.Random.Range(0, list.Count)];
        }

        /// <summary>A random element, each chosen in proportion to its weight; default when all weights are 0.</summary>
        public static T RandomElement<T>(this IEnumerable<T> items, Func<T, int> weight) {
            var list = items.ToList();
            // Weights 1 and 3 give a roll of 0 to 3: roll 0 picks the first item, and rolls 1 to 3
            // pick the second. An item of weight 0 never takes the roll below 0, so it is never
            // picked.
            var roll = UnityEngine.Random.Range(0, list.Sum(weight));
            foreach (var item in list) {
                roll -= weight(item);
                if (roll < 0) return item;
            }
            return default(T);
        }
    }
}
