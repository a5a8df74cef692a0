/*
 * Runs an action on each element of any sequence.
 */
using System;
using System.Collections.Generic;

namespace DRARITEC.Generic.Monads {
    public static class MonadExtensions {
        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action) {
            foreach (var item in items) action(item);
        }
    }
}
