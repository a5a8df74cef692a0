/*
 * Tracks one animator state and calls registered handlers as playback passes set points in
 * normalized time. Its owner calls Enter when the state becomes active, sets AnimatorStateInfo and
 * calls Update each frame while the state stays active, and calls Leave when it ends. Update fires
 * every handler whose time lies in the span played since the previous Update. For a looping state
 * it splits that span where playback wraps round. Every-tick handlers run on each firing pass. Two
 * states are equal when their full path hashes are equal.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DRARITEC.Unity.AnimationUtils {
    public class AnimatorState {
        private readonly List<Entry> _entries = new List<Entry>();
        private readonly List<Action> _enterHandlers = new List<Action>();
        private readonly List<Action> _leaveHandlers = new List<Action>();

        /// <summary>
        /// Hashes the path the way Animator does, so this state can be matched against runtime
        /// state info. No tag is given here, so TagHash is set to -1.
        /// </summary>
        public AnimatorState(string fullPath, AnimationCurve curve = null) {
            FullPath = fullPath;
            SpeedCurve = curve;
            FullPathHash = Animator.StringToHash(fullPath);
            TagHash = -1;
        }

        /// <summary>
        /// Builds a state from runtime info alone. FullPath is therefore a placeholder text, and
        /// with no curve Speed is always 0.
        /// </summary>
        public AnimatorState(AnimatorStateInfo stateInfo) {
            FullPath = "[UNKNOWN]";
            SpeedCurve = null;
            TagHash = stateInfo.tagHash;
            FullPathHash = stateInfo.fullPathHash;
        }

        public string FullPath { get; private set; }
        public int FullPathHash { get; private set; }
        public int TagHash { get; set; }
        public float LastUpdateTime { get; private set; }
        public AnimatorStateInfo AnimatorStateInfo { get; set; }
        public AnimationCurve SpeedCurve { get; private set; }

        /// <summary>
        /// Reads the curve at the current normalized time, for example 0.5 halfway through the
        /// first pass, and returns 0 when there is no curve.
        /// </summary>
        public float Speed {
            get { return (SpeedCurve != null) ? SpeedCurve.Evaluate(AnimatorStateInfo.normalizedTime) : 0.0f; }
        }

        public void AddHandlerEveryTick(Action handler) {
            _entries.Add(new Entry(handler));
        }

        public void AddEnterHandler(Action handler) {
            _enterHandlers.Add(handler);
        }

        public void AddLeaveHandler(Action handler) {
            _leaveHandlers.Add(handler);
        }

        /// <summary>
        /// time is normalized state time, running from 0 to 1 over one pass. A negative time
        /// behaves like an every-tick handler.
        /// </summary>
        public void AddHandler(float time, Action handler) {
            _entries.Add(new Entry(handler, time));
        }

        public bool HasHandler(Action handler) {
            return _entries.Exists(e => e.Handler == handler) || _enterHandlers.Contains(handler) || _leaveHandlers.Contains(handler);
        }

        public void RemoveHandler(Action handler) {
            _entries.RemoveAll(e => e.Handler == handler);
        }

        public void RemoveEnterHandler(Action handler) {
            _enterHandlers.RemoveAll(h => h == handler);
        }

        public void RemoveLeaveHandler(Action handler) {
            _leaveHandlers.RemoveAll(h => h == handler);
        }

        public void Enter() {
            foreach (var handler in _enterHandlers.ToArray()) {
                handler();
            }
        }

        /// <summary>
        /// The span runs from the time stored by the previous Update to the current normalized
        /// time, and the current time is then stored for the next call. The stored time is 0 on
        /// first use and after Leave. AnimatorStateInfo must be set before this is called.
        /// </summary>
        public void Update() {
            if (AnimatorStateInfo.loop) {
                FireStateEvents(LastUpdateTime, AnimatorStateInfo.normalizedTime);
            } else {
                FireStateEventsNoLoop(LastUpdateTime, AnimatorStateInfo.normalizedTime);
            }
            LastUpdateTime = AnimatorStateInfo.normalizedTime;
        }

        public void Leave() {
            foreach (var handler in _leaveHandlers.ToArray()) {
                handler();
            }
            // Resetting to 0 makes the next activation fire its set points from the start.
            LastUpdateTime = 0;
        }

        private void FireStateEvents(float startTime, float endTime) {
            // A shrinking or negative span only logs a warning; firing still goes ahead.
            if (startTime > endTime || startTime < 0 || endTime < 0) {
                Debug.LogWarning("State: " + FullPath + ", fullPathHash: " + FullPathHash + ". Start time: " + startTime + ", end time: " + endTime);
            }

            // For example, a span from 0.9 to 1.2 splits into 0.9 to 1.0 and 0 to 0.2, and points
            // in both parts fire. Every-tick handlers then run twice in that Update.
            if (endTime <= 1.0f) {
                FireStateEventsNoLoop(startTime, endTime);
            } else if (startTime <= 1.0f) {
                FireStateEventsNoLoop(startTime, 1.0f);
                FireStateEventsNoLoop(0.0f, endTime - (int) endTime);
            } else {
                // When both ends are past the first pass, whole passes are taken off both ends and
                // the span is tried again. For example, 2.9 to 3.1 becomes 0.9 to 1.1 and then
                // splits as above.
                endTime -= (int) startTime;
                startTime -= (int) startTime;
                FireStateEvents(startTime, endTime);
            }
        }

        private void FireStateEventsNoLoop(float startTime, float endTime) {
            // A copy is walked, so handlers that a handler adds or removes during this pass count
            // from the next pass.
            foreach (var entry in _entries.ToArray()) {
                if (entry.NormalizedTime < 0.0f) {
                    entry.Handler();
                } else if (startTime <= entry.NormalizedTime && entry.NormalizedTime < endTime) {
                    entry.Handler();
                }
            }
        }

        private class Entry {
            public Entry(Action handler) {
                NormalizedTime = -1.0f;
                Handler = handler;
            }

            public Entry(Action handler, float time) {
                NormalizedTime = time;
                Handler = handler;
            }

            public Action Handler {
                get;
                private set;
            }

            public float NormalizedTime {
                get;
                private set;
            }
        }

        #region equality
        /// <summary>
        /// Only FullPathHash counts: path text, tag, curve and handlers are ignored, which matches
        /// GetHashCode.
        /// </summary>
        protected bool Equals(AnimatorState other) {
            return FullPathHash == other.FullPathHash;
        }

        public override bool Equals(object obj) {
            if (ReferenceEquals(null, obj)) {
                return false;
            }

            if (ReferenceEquals(this, obj)) {
                return true;
            }

            if (obj.GetType() != GetType()) {
                return false;
            }

            return Equals((AnimatorState) obj);
        }

        public override int GetHashCode() {
            return FullPathHash;
        }

        /// <summary>
        /// Goes through object.Equals, which handles nulls before it calls the override.
        /// </summary>
        public static bool operator ==(AnimatorState left, AnimatorState right) {
            return Equals(left, right);
        }

        public static bool operator !=(AnimatorState left, AnimatorState right) {
            return !Equals(left, right);
        }
        #endregion
    }
}
