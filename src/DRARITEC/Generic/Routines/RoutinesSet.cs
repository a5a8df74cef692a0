/*
 * Runs several routines side by side as one routine. Every MoveNext steps each member once, then
 * drops those that report finished, and the set is finished when none remain. Members can be added
 * or removed between steps, and enumerating the set shows the ones still running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace DRARITEC.Generic.Routines {
    public class RoutinesSet : IRoutine, IEnumerable<IRoutine> {
        private readonly List<IRoutine> _routines = new List<IRoutine>();
        private bool _isStarted;
        private bool _isFinished;

        public RoutinesSet() { }

        public RoutinesSet(params IEnumerator[] routines) : this((IEnumerable<IEnumerator>) routines) { }

        public RoutinesSet(params IRoutine[] routines) : this((IEnumerable<IRoutine>) routines) { }

        public RoutinesSet(IEnumerable<IEnumerator> routines) {
            Add(routines);
        }

        public RoutinesSet(IEnumerable<IRoutine> routines) {
            Add(routines);
        }

        public bool IsStarted {
            get { return _isStarted; }
        }

        public bool IsFinished {
            get { return _isFinished; }
        }

        public object ExitValue {
            get { return null; }
        }

        public object Current {
            get { return null; }
        }

        public bool IsEmpty {
            get { return _routines.Count == 0; }
        }

        /// <summary>
        /// Returns the same routine, so a caller can keep it for a later Remove.
        /// </summary>
        public IRoutine Add(IRoutine routine) {
            _routines.Add(routine);
            return routine;
        }

        /// <summary>
        /// Wraps the enumerator in a Routine and returns that wrapper. Keep it to pass to Remove,
        /// since the set holds the wrapper and not the enumerator.
        /// </summary>
        public IRoutine Add(IEnumerator routine) {
            var new_routine = new Routine(routine);
            Add(new_routine);
            return new_routine;
        }

        public void Add(IEnumerable<IRoutine> routines) {
            _routines.AddRange(routines);
        }

        public void Add(IEnumerable<IEnumerator> routines) {
            Add(routines.Select(x => new Routine(x)).Cast<IRoutine>());
        }

        public void Break() {
            throw new NotSupportedException();
        }

        public void Remove(IRoutine routine) {
            _routines.Remove(routine);
        }

        public bool MoveNext() {
            _isStarted = true;
            // Steps a copy of the list, so a member added or removed during this step does not
            // break the loop. A new member gets its first step on the next call.
            var routines = _routines.ToList();
            foreach (var routine in routines) {
                routine.MoveNext();
            }

            // Removal goes by each member's IsFinished, not by what its MoveNext returned. With no
            // members left, including an empty set on its first step, this returns false.
            _routines.RemoveAll(x => x.IsFinished);
            _isFinished = _routines.Count == 0;
            return !_isFinished;
        }

        public void Reset() {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Hands out the live list's enumerator, so adding or removing members while enumerating
        /// throws.
        /// </summary>
        public IEnumerator<IRoutine> GetEnumerator() {
            return _routines.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return _routines.GetEnumerator();
        }
    }
}
