/*
 * Returns the device's local clock time straight from DateTime.Now.
 */
using System;

namespace DRARITEC.TimeManagement {
    public class LocalTimeProvider : ILocalTimeProvider {
        public DateTime GetLocalTime() {
            return DateTime.Now;
        }
    }
}
