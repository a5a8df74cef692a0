/*
 * Exception type for animation errors, with the three usual constructors forwarding a message and
 * an inner exception to Exception.
 */
using System;

namespace DRARITEC.Unity.AnimationUtils {
    public class AnimationException : Exception {
        public AnimationException() {}
        public AnimationException(string message) : base(message) {}
        public AnimationException(string message, Exception innerException) : base(message, innerException) {}
    }
}
