/*
 * Holds Swap and two helpers that run a delegate, catch any exception, pass it to onFail through
 * Dispatch and report the failure instead of throwing.
 */
using System;
using DRARITEC.Generic.Extensions;

namespace DRARITEC.Generic {
    public static class Utils {
        public static void Swap<T>(ref T a, ref T b) {
            var t = a;
            a = b;
            b = t;
        }

        public static bool Try(Action action, Action<Exception> onFail = null) {
            try {
                action();
            } catch (Exception ex) {
                onFail.Dispatch(ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// On failure this returns default(T), which a caller cannot tell apart from a real default
        /// result unless it watches onFail.
        /// </summary>
        public static T TryFunc<T>(Func<T> action, Action<Exception> onFail = null) {
            try {
                return action();
            } catch (Exception ex) {
                onFail.Dispatch(ex);
            }

            return default(T);
        }
    }
}
