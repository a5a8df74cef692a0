/*
 * Runs routines one after another as a single routine, and each MoveNext steps only the routine at
 * the head of the queue. Routines can be added at any time, even after the queue has reported
 * itself finished, and it resumes on its next step. Current and ExitValue are always null, so
 * nothing is passed on from the inner routines.
 */
using System.Collections.Generic;
using System.Linq;
using DRARITEC.Generic.Monads;

namespace DRARITEC.Generic.Routines {
    public class RoutinesQueue : IRoutine {
        private readonly Queue<IRoutine> _queue = new Queue<IRoutine>();
        private bool _finished;
        private bool _started;

        public RoutinesQueue() { }

        public RoutinesQueue(params System.Collections.IEnumerator[] routines) : this((IEnumerable<System.Collections.IEnumerator>) routines) { }

        public RoutinesQueue(params IRoutine[] routines) : this((IEnumerable<IRoutine>) routines) { }

        public RoutinesQueue(IEnumerable<System.Collections.IEnumerator> routines) {
            Enqueue(routines);
        }

        public RoutinesQueue(IEnumerable<IRoutine> routines) {
            Enqueue(routines);
        }

        public bool IsStarted {
            get { return _started; }
        }

        public bool IsFinished {
            get { return _finished; }
        }

        public object ExitValue {
            get { return null; }
        }

        public object Current {
            get { return null; }
        }

        public RoutinesQueue Enqueue(IRoutine routine) {
            _queue.Enqueue(routine);
            return this;
        }

        public RoutinesQueue Enqueue(System.Collections.IEnumerator routine) {
            Enqueue(new Routine(routine));
            return this;
        }

        public void Enqueue(IEnumerable<IRoutine> routines) {
            routines.ForEach(x => _queue.Enqueue(x));
        }

        public void Enqueue(IEnumerable<System.Collections.IEnumerator> routines) {
            Enqueue(routines.Select(x => new Routine(x)).Cast<IRoutine>());
        }

        public void Clear() {
            _queue.Clear();
        }

        /// <summary>
        /// Drops every pending routine, including the one running now, so the next MoveNext reports
        /// finished.
        /// </summary>
        public void Break() {
            Clear();
        }

        /// <summary>
        /// When the head routine ends it is dequeued and the next one is stepped in the same call,
        /// so no tick is lost between routines. For example, with A and B queued, the call in which
        /// A.MoveNext returns false removes A and runs B's first step. An empty queue makes this
        /// return false and sets IsFinished.
        /// </summary>
        public bool MoveNext() {
            _started = true;
            while (_queue.Count > 0) {
                _finished = false;
                var routine = _queue.Peek();
                if (routine.MoveNext()) {
                    break;
                }
                _queue.Dequeue();
            }

            _finished = _queue.Count == 0;
            return !_finished;
        }

        public void Reset() {
            throw new System.NotSupportedException();
        }
    }
}
