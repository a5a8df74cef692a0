/*
 * Base for consumable handlers that each own a subject. The constructor wires every item pushed
 * into the subject to the subclass's OnNext.
 */
using MyBear.GameState;
using MyBear.UI;
using UniRx;
using UnityDI;

namespace MyBear.Consumable
{
    public abstract class BaseConsumable : Game.DependencyObject
    {
        protected ISubject<IConsumable> Subject;

        public abstract ISubject<IConsumable> GetSubject();
        protected abstract void OnNext(IConsumable consumable);

        protected BaseConsumable()
        {
            Subject = new Subject<IConsumable>();
            Subject.Subscribe(OnNext);
        }

        #region Dependencies

        /// <summary>
        /// Subclasses read game state and config through these injected properties, so they must be
        /// set before the first item is pushed.
        /// </summary>
        [Dependency]
        public GameStateProvider GameStateProvider { get; set; }

        [Dependency]
        public ConfigProviderProxy ConfigProviderProxy { get; set; }

        #endregion
    }
}
