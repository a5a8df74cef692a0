// Stand-in for UniRx's Observable (factories and operators): the work is System.Reactive's; time runs on the
// stand-in engine's game time and frames.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Concurrency;
using UnityEngine;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    public static class Observable
    {
        public static IObservable<T> Create<T>(Func<IObserver<T>, IDisposable> subscribe) { return Rx.Create(subscribe); }

        public static IObservable<T> Empty<T>() { return Rx.Empty<T>(); }

        public static IObservable<Unit> ReturnUnit() { return Rx.Return(Unit.Default); }

        public static IObservable<long> Timer(TimeSpan dueTime) { return Rx.Timer(dueTime, GameTimeScheduler.Instance); }

        // Each frame after the one of subscription, once Update has run: 0, 1, 2...
        public static IObservable<long> EveryUpdate()
        {
            return Rx.Select(Rx.Where(Frames(FrameCountType.Update), f => f > 0), f => f - 1);
        }

        // Fires once (0) in the given phase of the frame dueTimeFrameCount frames after the one of subscription.
        public static IObservable<long> TimerFrame(int dueTimeFrameCount, FrameCountType frameCountType = FrameCountType.Update)
        {
            return Rx.Select(Rx.Take(Rx.Where(Frames(frameCountType), f => f >= dueTimeFrameCount), 1), f => 0L);
        }

        // Frames passed since subscription, on every tick of the phase (one tick a frame).
        private static IObservable<long> Frames(FrameCountType type)
        {
            return Rx.Create<long>(o =>
            {
                int start = Time.frameCount;
                Action tick = () => o.OnNext(Time.frameCount - start);
                if (type == FrameCountType.EndOfFrame) Engine.EndOfFrameTick += tick;
                else Engine.UpdateTick += tick;
                return Disposable.Create(() =>
                {
                    if (type == FrameCountType.EndOfFrame) Engine.EndOfFrameTick -= tick;
                    else Engine.UpdateTick -= tick;
                });
            });
        }

        public static IObservable<T> Concat<T>(this IEnumerable<IObservable<T>> sources) { return Rx.Concat(sources); }

        public static IObservable<T> Concat<T>(this IObservable<T> first, params IObservable<T>[] seconds)
        {
            return Rx.Concat(new[] { first }.Concat(seconds));
        }

        // Re-subscribes after each completion; a source that completes during its own subscription waits for the next frame.
        public static IObservable<T> Repeat<T>(this IObservable<T> source)
        {
            return Rx.Create<T>(o =>
            {
                var serial = new System.Reactive.Disposables.SerialDisposable();
                Action run = null;
                run = () =>
                {
                    if (serial.IsDisposed) return;
                    bool subscribing = true, again = false;
                    serial.Disposable = System.ObservableExtensions.Subscribe(source, o.OnNext, o.OnError, () =>
                    {
                        if (subscribing) again = true;
                        else run();
                    });
                    subscribing = false;
                    if (again) serial.Disposable = Subscribe(TimerFrame(1), _ => run());
                };
                run();
                return serial;
            });
        }

        public static IObservable<T> Delay<T>(this IObservable<T> source, TimeSpan dueTime)
        {
            return Rx.Delay(source, dueTime, GameTimeScheduler.Instance);
        }

        public static IObservable<T> DelaySubscription<T>(this IObservable<T> source, TimeSpan dueTime)
        {
            return Rx.DelaySubscription(source, dueTime, GameTimeScheduler.Instance);
        }

        public static IObservable<T> DelayFrameSubscription<T>(this IObservable<T> source, int delayFrameCount, FrameCountType frameCountType = FrameCountType.Update)
        {
            return Rx.SelectMany(TimerFrame(delayFrameCount, frameCountType), _ => source);
        }

        public static IObservable<T> DoOnCompleted<T>(this IObservable<T> source, Action onCompleted)
        {
            return Rx.Do(source, _ => { }, onCompleted);
        }

        public static IObservable<T> DoOnSubscribe<T>(this IObservable<T> source, Action onSubscribe)
        {
            return Rx.Defer(() =>
            {
                onSubscribe();
                return source;
            });
        }

        // onCancel runs when the subscription is disposed before the source ends.
        public static IObservable<T> DoOnCancel<T>(this IObservable<T> source, Action onCancel)
        {
            return Rx.Create<T>(o =>
            {
                bool ended = false;
                var inner = System.ObservableExtensions.Subscribe(source, o.OnNext, e => { ended = true; o.OnError(e); }, () => { ended = true; o.OnCompleted(); });
                return Disposable.Create(() =>
                {
                    if (!ended) onCancel();
                    ended = true;
                    inner.Dispose();
                });
            });
        }

        // The optional parameters let Rx's own System.ObservableExtensions.Subscribe win where `using System;` is in
        // scope; these serve the files that import UniRx only.
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext = null, Action<Exception> onError = null)
        {
            onNext = onNext ?? (_ => { });
            return onError == null ? System.ObservableExtensions.Subscribe(source, onNext) : System.ObservableExtensions.Subscribe(source, onNext, onError);
        }
    }

    // Rx scheduler on the engine's game time (rounded to milliseconds, so frame sums of 1/30 s meet whole delays): work
    // runs in the Update tick of the first frame where it is due; work it makes due at once runs in the same tick (at
    // most 100 rounds, so zero-delay loops cannot hang a frame).
    internal sealed class GameTimeScheduler : IScheduler
    {
        internal static readonly GameTimeScheduler Instance = new GameTimeScheduler();
        private static readonly DateTimeOffset Epoch = new DateTimeOffset(2000, 1, 1, 0, 0, 0, TimeSpan.Zero);
        private readonly List<Work> _queue = new List<Work>();
        private long _count;
        private bool _hooked;

        static GameTimeScheduler()
        {
            StandInHost.ResetHooks += () =>
            {
                Instance._queue.Clear();
                Instance._hooked = false;
            };
        }

        private sealed class Work : IDisposable
        {
            internal DateTimeOffset due;
            internal long order;
            internal Func<IDisposable> action;
            internal IDisposable result;
            internal bool disposed;

            public void Dispose()
            {
                disposed = true;
                Instance._queue.Remove(this);
                result?.Dispose();
            }
        }

        public DateTimeOffset Now { get { return Epoch.AddMilliseconds(Math.Round(Time.time * 1000.0)); } }

        public IDisposable Schedule<TState>(TState state, Func<IScheduler, TState, IDisposable> action)
        {
            return Schedule(state, Now, action);
        }

        public IDisposable Schedule<TState>(TState state, TimeSpan dueTime, Func<IScheduler, TState, IDisposable> action)
        {
            return Schedule(state, Now + dueTime, action);
        }

        public IDisposable Schedule<TState>(TState state, DateTimeOffset dueTime, Func<IScheduler, TState, IDisposable> action)
        {
            if (!_hooked)
            {
                Engine.UpdateTick += Tick;
                _hooked = true;
            }
            var work = new Work { due = dueTime, order = _count++, action = () => action(this, state) };
            _queue.Add(work);
            return work;
        }

        private void Tick()
        {
            for (int round = 0; round < 100; round++)
            {
                var now = Now;
                var due = _queue.Where(w => w.due <= now).OrderBy(w => w.due).ThenBy(w => w.order).ToList();
                if (due.Count == 0) return;
                foreach (var work in due)
                {
                    if (work.disposed) continue;
                    _queue.Remove(work);
                    try
                    {
                        var result = work.action();
                        if (work.disposed) result?.Dispose();
                        else work.result = result;
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
        }
    }
}
