/*
 * Returns the whole seconds between two timestamps, dropping fractions; negative when timeNow is
 * earlier.
 */
using UnityEngine;

namespace MyBear.TimeUtils {
    public class UniversalTImeProvider : IBackgroundTimeProvider {
        public long GetTime(System.DateTime timeNow, System.DateTime timeWas) {
            return (long)(timeNow - timeWas).TotalSeconds;
        }
    }
}
