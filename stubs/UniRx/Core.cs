// Stand-in for UniRx (core types): subjects, Unit, disposables and frame kinds, handed on to System.Reactive.
using System;
using UnityEngine;
using Rx = System.Reactive.Disposables;

namespace UniRx
{
    public interface ISubject<T> : IObserver<T>, IObservable<T>
    {
    }

    public class Subject<T> : ISubject<T>
    {
        private readonly System.Reactive.Subjects.Subject<T> _inner = new System.Reactive.Subjects.Subject<T>();

        public void OnNext(T value) { _inner.OnNext(value); }

        public void OnError(Exception error) { _inner.OnError(error); }

        public void OnCompleted() { _inner.OnCompleted(); }

        public IDisposable Subscribe(IObserver<T> observer) { return _inner.Subscribe(observer); }
    }

    public struct Unit
    {
        public static readonly Unit Default = new Unit();
    }

    public static class Disposable
    {
        public static readonly IDisposable Empty = Rx.Disposable.Empty;

        public static IDisposable Create(Action dispose) { return Rx.Disposable.Create(dispose); }
    }

    public enum FrameCountType { Update, EndOfFrame }

    public static class DisposableExtensions
    {
        public static T AddTo<T>(this T disposable, Component component) where T : IDisposable
        {
            return disposable.AddTo(component ? component.gameObject : null);
        }

        // Disposed when the GameObject is destroyed (at once if it already is).
        public static T AddTo<T>(this T disposable, GameObject gameObject) where T : IDisposable
        {
            if (!gameObject)
            {
                disposable.Dispose();
                return disposable;
            }
            var trigger = gameObject.GetComponent<Triggers.DestroyTrigger>();
            if (trigger == null)
            {
                trigger = gameObject.AddComponent<Triggers.DestroyTrigger>();
                trigger.awoken = true;
            }
            trigger.disposables.Add(disposable);
            return disposable;
        }
    }
}

namespace UniRx.Triggers
{
    // Internal: a plain component whose destruction disposes what AddTo gave it (awoken at once, so even an inactive
    // object delivers OnDestroy).
    internal sealed class DestroyTrigger : Component
    {
        internal readonly Rx.CompositeDisposable disposables = new Rx.CompositeDisposable();

        internal override void Receive(Message message, object argument)
        {
            if (message == Message.OnDestroy) disposables.Dispose();
        }
    }
}
