/*
 * Base class for per-category new-item counters. A subclass supplies a game-state subject and a
 * current count. The first GetNewItemsCount call subscribes to that subject, and after that every
 * value it emits is passed on through SubjectCountChanged.
 */
using System;
using MyBear.Extension;
using MyBear.GameState;
using UniRx;
using UnityDI;

namespace MyBear.NewItems
{
    public abstract class CounterBase : Game.DependencyObject, ICounter
    {
        private readonly Subject<int> _subjectValueChanged = new Subject<int>();
        private bool _inited;

        protected abstract Subject<int> SubjectFromGameState { get; }
        protected abstract int Count { get; }

        [Dependency]
        public GameStateProvider GameStateProvider { get; set; }

        public Subject<int> SubjectCountChanged
        {
            get { return _subjectValueChanged; }
        }

        public int GetNewItemsCount()
        {
            // No subscription exists until the first read, so game-state changes that happen
            // earlier are not relayed.
            if (!_inited)
            {
                Init();
            }
            return Count;
        }

        protected void Init()
        {
            _inited = true;
            SubjectFromGameState.Subscribe(OnValueChanged);
        }

        protected virtual void OnValueChanged(int count)
        {
            _subjectValueChanged.OnNext(count);
        }
    }
}
