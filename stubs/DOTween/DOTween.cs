// Stand-in for DOTween (DG.Tweening): tweens, sequences, easing and the one updater that drives them on the engine's frames.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only five eases exist here, while DOTween offers many more.
    /// </summary>
    public enum Ease { Linear, InOutSine, OutQuad, InQuint, InOutElastic }

    public enum LoopType { Restart, Yoyo }

    public enum RotateMode { Fast, FastBeyond360 }

    public enum AxisConstraint { X, Y, Z }

    public abstract class Tween
    {
        internal Object target;
        internal float duration, delay, elapsed, at = -1;
        internal int loops = 1, lastLoop;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool active = true, playing = true, started, speedBased, silent;
        internal TweenCallback onComplete, onUpdate;

        internal float Full { get { return loops < 0 ? float.PositiveInfinity : duration * Math.Max(loops, 1); } }

        // Safe mode: a tween whose target was destroyed dies silently.
        internal virtual bool Lost { get { return !ReferenceEquals(target, null) && target == null; } }

        internal abstract void Begin();

        internal abstract void Set(float local);

        // Renders the tween at time t after its delay, firing OnUpdate and, on reaching the end, OnComplete.
        internal void Goto(float t)
        {
            if (!started)
            {
                if (t < 0) return;
                started = true;
                Begin();
            }
            var full = Full;
            t = t < 0 ? 0 : t > full ? full : t;
            if (t == at) return;
            at = t;
            int loop = duration > 0 ? (int)Math.Min(t / duration, loops < 0 ? int.MaxValue : Math.Max(loops, 1) - 1) : 0;
            if (loop < lastLoop) lastLoop = loop;
            for (; lastLoop < loop; lastLoop++) Set(Dir(lastLoop, duration));
            Set(Dir(loop, t - loop * duration));
            if (!silent && onUpdate != null) onUpdate();
            if (t >= full && !silent && onComplete != null) onComplete();
        }

        private float Dir(int loop, float local) { return loopType == LoopType.Yoyo && loop % 2 == 1 ? duration - local : local; }

        internal void Tick(float dt)
        {
            if (Lost) active = false;
            if (!active || !playing) return;
            elapsed += dt;
            Goto(elapsed - delay);
            if (at >= Full) active = false;
        }

        internal void Finish(bool callbacks)
        {
            if (loops < 0) return;
            silent = !callbacks;
            Goto(float.MaxValue);
            silent = false;
            active = false;
        }
    }

    public class Tweener : Tween
    {
        internal Func<Action<float>> setup;
        internal AnimationCurve curve;
        internal float distance;
        private Action<float> _apply;

        internal override void Begin()
        {
            _apply = setup();
            if (speedBased) duration = duration > 0 ? distance / duration : 0;
        }

        internal override void Set(float local)
        {
            var p = duration > 0 ? local / duration : 1f;
            _apply(curve != null ? curve.Evaluate(p) : DOTween.Eased(ease, p));
        }
    }

    /// <summary>
    /// Only Append and Insert build a sequence here; DOTween's Join, Prepend, intervals and
    /// callbacks are absent.
    /// </summary>
    public sealed class Sequence : Tween
    {
        private readonly List<KeyValuePair<float, Tween>> _children = new List<KeyValuePair<float, Tween>>();

        internal override bool Lost { get { return _children.Exists(c => c.Value.Lost); } }

        internal override void Begin() { }

        // Children not yet reached are rewound last-first, then the others play in insertion order.
        internal override void Set(float local)
        {
            for (int i = _children.Count - 1; i >= 0; i--)
                if (local < _children[i].Key && _children[i].Value.started) Play(_children[i], local);
            foreach (var c in _children)
                if (local >= c.Key) Play(c, local);
        }

        private static void Play(KeyValuePair<float, Tween> c, float local)
        {
            if (c.Value.active) c.Value.Goto(local - c.Key);
        }

        public Sequence Append(Tween t) { return Insert(duration, t); }

        public Sequence Insert(float atPosition, Tween t)
        {
            Updater.tweens.Remove(t);
            if (t.loops < 0) t.loops = 1;
            var start = atPosition + t.delay;
            _children.Add(new KeyValuePair<float, Tween>(start, t));
            duration = Math.Max(duration, start + t.Full);
            return this;
        }
    }

    public static class DOTween
    {
        static DOTween()
        {
            Lerp<float>.At = (a, b, p) => a + (b - a) * p;
            Lerp<float>.Distance = (a, b) => Math.Abs(b - a);
            Lerp<Vector2>.At = (a, b, p) => a + (b - a) * p;
            Lerp<Vector2>.Distance = (a, b) => (b - a).magnitude;
            Lerp<Vector3>.At = (a, b, p) => a + (b - a) * p;
            Lerp<Vector3>.Distance = (a, b) => (b - a).magnitude;
            Lerp<Color>.At = (a, b, p) => a + (b - a) * p;
            Lerp<Color>.Distance = (a, b) => new Vector3(b.r - a.r, b.g - a.g, b.b - a.b).magnitude + Math.Abs(b.a - a.a);
        }

        private static class Lerp<T>
        {
            internal static Func<T, T, float, T> At;
            internal static Func<T, T, float> Distance;
        }

        /// <summary>
        /// Only float, Vector2, Vector3, Color and Quaternion values can be tweened here, while
        /// DOTween.To also takes int, double and Rect, among other types.
        /// </summary>
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) { return Make(null, getter, setter, a => endValue, duration); }

        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration) { return Make(null, getter, setter, a => endValue, duration); }

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) { return Make(null, getter, setter, a => endValue, duration); }

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration) { return Make(null, getter, setter, a => endValue, duration); }

        public static Tweener To(DOGetter<Quaternion> getter, DOSetter<Quaternion> setter, Vector3 endValue, float duration)
        {
            return Rotate(null, getter, setter, endValue, duration, RotateMode.Fast);
        }

        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            return Make(null, () => startValue, setter, a => endValue, duration);
        }

        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            return Alpha(null, getter, setter, endValue, duration);
        }

        public static Tweener ToAxis(DOGetter<Vector3> getter, DOSetter<Vector3> setter, float endValue, float duration, AxisConstraint axisConstraint)
        {
            return Axis(null, getter, setter, (int)axisConstraint, endValue, duration);
        }

        public static Sequence Sequence()
        {
            var s = new Sequence();
            Updater.Add(s);
            return s;
        }

        // A tweener whose setup, run when it starts, reads the start values and returns what applies an eased position.
        internal static Tweener Custom(Object target, float duration, Func<Action<float>> setup)
        {
            var t = new Tweener { target = target, duration = duration, setup = setup };
            Updater.Add(t);
            return t;
        }

        internal static Tweener Make<T>(Object target, DOGetter<T> getter, DOSetter<T> setter, Func<T, T> endOf, float duration)
        {
            Tweener t = null;
            return t = Custom(target, duration, () =>
            {
                var a = getter();
                var b = endOf(a);
                t.distance = Lerp<T>.Distance(a, b);
                return p => setter(Lerp<T>.At(a, b, p));
            });
        }

        // One axis of a vector; the other axes keep their live values.
        internal static Tweener Axis(Object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, int axis, float endValue, float duration)
        {
            return Make<float>(target, () => Get(getter(), axis), f => setter(With(getter(), axis, f)), a => endValue, duration);
        }

        internal static Tweener Alpha(Object target, DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            return Make<float>(target, () => getter().a, f =>
            {
                var c = getter();
                c.a = f;
                setter(c);
            }, a => endValue, duration);
        }

        // Tweens Euler angles; Fast takes the shorter way round on each axis, FastBeyond360 goes to the values as given.
        internal static Tweener Rotate(Object target, DOGetter<Quaternion> getter, DOSetter<Quaternion> setter, Vector3 endValue, float duration, RotateMode mode)
        {
            return Make<Vector3>(target, () => getter().eulerAngles, e => setter(Quaternion.Euler(e)), a =>
            {
                if (mode == RotateMode.FastBeyond360) return endValue;
                for (int i = 0; i < 3; i++) a = With(a, i, Get(a, i) + ((Get(endValue, i) - Get(a, i)) % 360 + 540) % 360 - 180);
                return a;
            }, duration);
        }

        internal static float Get(Vector3 v, int i) { return i == 0 ? v.x : i == 1 ? v.y : v.z; }

        internal static Vector3 With(Vector3 v, int i, float f)
        {
            if (i == 0) v.x = f;
            else if (i == 1) v.y = f;
            else v.z = f;
            return v;
        }

        internal static float Eased(Ease ease, float p)
        {
            switch (ease)
            {
                case Ease.InOutSine: return (1f - (float)Math.Cos(Math.PI * p)) / 2f;
                case Ease.OutQuad: return 1f - (1f - p) * (1f - p);
                case Ease.InQuint: return p * p * p * p * p;
                case Ease.InOutElastic:
                    if (p <= 0 || p >= 1) return p <= 0 ? 0 : 1;
                    var s = (float)Math.Sin((20 * p - 11.125) * 2 * Math.PI / 4.5) / 2f;
                    return p < 0.5f ? -(float)Math.Pow(2, 20 * p - 10) * s : (float)Math.Pow(2, 10 - 20 * p) * s + 1;
                default: return p;
            }
        }
    }

    // The one updater: every playing top-level tween advances by the frame's game time.
    internal static class Updater
    {
        internal static readonly List<Tween> tweens = new List<Tween>();
        private static bool _hooked;

        static Updater()
        {
            StandInHost.ResetHooks += () =>
            {
                tweens.Clear();
                _hooked = false;
            };
        }

        internal static void Add(Tween t)
        {
            if (!_hooked) Engine.UpdateTick += Tick;
            _hooked = true;
            tweens.Add(t);
        }

        private static void Tick()
        {
            foreach (var t in tweens.ToArray())
            {
                try
                {
                    // Every tween advances by Time.deltaTime in the frame update. There is no
                    // SetUpdate here, so a tween cannot run on unscaled time or in late or fixed
                    // updates as DOTween allows.
                    t.Tick(Time.deltaTime);
                }
                catch (Exception e)
                {
                    // Safe mode, as DOTween plays by default: a tween whose target is gone is killed with a warning.
                    t.active = false;
                    Debug.LogWarning("DOTween safe mode killed a tween: " + e.Message);
                }
            }
            tweens.RemoveAll(t => !t.active);
        }
    }

    public static class TweenExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        // The curve maps the time fraction to the eased position.
        public static Tweener SetEase(this Tweener t, AnimationCurve curve)
        {
            t.curve = curve;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        // The duration given becomes a speed in units per second.
        public static T SetSpeedBased<T>(this T t) where T : Tween
        {
            t.speedBased = true;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onUpdate = action;
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            t.playing = false;
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            t.playing = true;
            return t;
        }

        public static bool IsPlaying(this Tween t) { return t != null && t.active && t.playing; }

        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active) return;
            if (complete) t.Finish(true);
            t.active = false;
        }

        public static void Complete(this Tween t, bool withCallbacks = false)
        {
            if (t != null && t.active) t.Finish(withCallbacks);
        }
    }
}
