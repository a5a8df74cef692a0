/*
 * Extension helpers that step an IRoutine once and read its result, treating a null routine as
 * already done. Each step is one MoveNext call, and false means the routine has run out.
 */
namespace DRARITEC.Generic.Routines {
    public static class RoutineExecute {
        public static bool Execute(this IRoutine routine) {
            if (routine == null) {
                return false;
            }
            if (!routine.MoveNext()) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Works like the extension, but once the routine ends it sets the caller's variable to
        /// null, so later calls return false at once.
        /// </summary>
        public static bool Execute(ref IRoutine routine) {
            if (routine == null) {
                return false;
            }
            if (!routine.MoveNext()) {
                routine = null;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Throws until the routine has finished. A null exit value yields default(T); any other
        /// value is cast to T, which throws if the type does not match.
        /// </summary>
        public static T GetExitValue<T>(this Routine routine) {
            if (!routine.IsFinished) {
                throw new System.Exception("Routine is not finished");
            } else if (routine.ExitValue != null) {
                return (T) routine.ExitValue;
            }
            return default(T);
        }

        public static bool IsNullOrFinished(this IRoutine routine) {
            return routine == null || routine.IsFinished;
        }
    }
}
