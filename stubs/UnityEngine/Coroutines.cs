// Stand-in for Unity coroutines and yield instructions (Unity engine), run on the stand-in's frames and game time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    internal enum CoroutinePhase { Update, FixedUpdate, EndOfFrame }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator Root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingOn;
        internal int waitFrame;
        internal bool finished;

        internal Coroutine(MonoBehaviour owner, IEnumerator root)
        {
            this.owner = owner;
            Root = root;
            stack.Push(root);
        }
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float _until;

        public WaitForSecondsRealtime(float time) { _until = Time.unscaledTime + time; }

        public override bool keepWaiting { get { return Time.unscaledTime < _until; } }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current { get { return null; } }

        public bool MoveNext() { return keepWaiting; }

        public void Reset() { }
    }

    internal static class Coroutines
    {
        private static readonly List<Coroutine> _running = new List<Coroutine>();

        private sealed class Until { internal float time; }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine(owner, routine);
            owner.coroutines.Add(c);
            _running.Add(c);
            Step(c);
            return c;
        }

        internal static void Stop(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var c in owner.coroutines.Where(which).ToList()) Finish(c);
        }

        private static void Finish(Coroutine c)
        {
            c.finished = true;
            c.owner.coroutines.Remove(c);
            _running.Remove(c);
        }

        internal static void Reset() { _running.Clear(); }

        // Resumes every coroutine whose wait ends in this phase of the frame.
        internal static void Resume(CoroutinePhase phase)
        {
            foreach (var c in _running.ToList())
                if (!c.finished && Ready(c, phase)) Step(c);
        }

        private static bool Ready(Coroutine c, CoroutinePhase phase)
        {
            var w = c.waitingOn;
            if (w is WaitForEndOfFrame) return phase == CoroutinePhase.EndOfFrame;
            if (w is WaitForFixedUpdate) return phase == CoroutinePhase.FixedUpdate;
            if (phase != CoroutinePhase.Update || Time.frameCount <= c.waitFrame) return false;
            if (w == null) return true;
            if (w is Until u) return Time.time >= u.time;
            if (w is Coroutine other) return other.finished;
            if (w is AsyncOperation op) return op.isDone;
            if (w is CustomYieldInstruction y) return !y.keepWaiting;
            return true;
        }

        // Runs the coroutine until its next yield, descending into nested enumerators.
        private static void Step(Coroutine c)
        {
            c.waitingOn = null;
            c.waitFrame = Time.frameCount;
            while (c.stack.Count > 0)
            {
                if (Object.IsNull(c.owner)) { Finish(c); return; }
                var top = c.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(c);
                    return;
                }
                if (c.finished) return;
                if (!more)
                {
                    c.stack.Pop();
                    continue;
                }
                var y = top.Current;
                if (y is WaitForSeconds s) c.waitingOn = new Until { time = Time.time + s.seconds };
                else if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { c.stack.Push(nested); continue; }
                else c.waitingOn = y;
                return;
            }
            Finish(c);
        }
    }
}
