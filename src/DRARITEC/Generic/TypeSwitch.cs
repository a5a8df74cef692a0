/*
 * Picks one action based on a value's type. Each case names a target type or is a default, and Do runs the
 * first case that fits. Case and Default build the entries, and CaseInfo holds the target together
 * with the wrapped action.
 */
using System;

namespace DRARITEC.Generic {
    internal static class TypeSwitch {
        /// <summary>
        /// Cases are tried in order and only the first match runs, so a Default placed early hides
        /// every later case. A source that matches no case runs nothing. A case matches when its
        /// target is the source's type itself, or a base type or interface of it.
        /// </summary>
        public static void Do(object source, params CaseInfo[] cases) {
            foreach (var entry in cases) {
                if (entry.IsDefault || entry.Target.IsAssignableFrom(source.GetType())) {
                    entry.Action(source);
                    break;
                }
            }
        }

        public static CaseInfo Case<T>(Action action) {
            return new CaseInfo { 
                Action = x => { action(); },
                Target = typeof(T)
            };
        }

        /// <summary>
        /// The wrapper casts the value it is given to T before calling the action.
        /// </summary>
        public static CaseInfo Case<T>(Action<T> action) {
            return new CaseInfo { 
                Action = x => { action((T) x); },
                Target = typeof(T)
            };
        }

        public static CaseInfo Default(Action action) {
            return new CaseInfo() {
                Action = (x) => { action(); },
                IsDefault = true
            };
        }

        public class CaseInfo {
            public bool IsDefault { get; set; }
            public Type Target { get; set; }
            public Action<object> Action { get; set; }
        }
    }
}
