/*
 * Wraps an enumerator as a routine. Each MoveNext steps the enumerator once, stepping a nested routine or enumerator
 * it yields until that one ends. It is finished when the enumerator runs out or after Break; the last value it yielded
 * (other than a nested routine) is its exit value.
 */
using System.Collections;
using System.Collections.Generic;

namespace DRARITEC.Generic.Routines {
    public class Routine : IRoutine {
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();

        public Routine(IEnumerator routine) {
            _stack.Push(routine);
        }

        public bool IsStarted { get; private set; }

        public bool IsFinished { get; private set; }

        public object ExitValue { get; private set; }

        public object Current { get; private set; }

        public void Break() {
            _stack.Clear();
            IsFinished = true;
        }

        public bool MoveNext() {
            IsStarted = true;
            while (_stack.Count > 0) {
                var top = _stack.Peek();
                if (!top.MoveNext()) {
                    _stack.Pop();
                    continue;
                }
                Current = top.Current;
                var nested = Current as IEnumerator;
                if (nested != null) {
                    _stack.Push(nested);
                    continue;
                }
                if (Current != null) {
                    ExitValue = Current;
                }
                return true;
            }
            IsFinished = true;
            return false;
        }

        public void Reset() {
            throw new System.NotSupportedException();
        }
    }
}
