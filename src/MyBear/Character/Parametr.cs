/*
 * Holds a value clamped to 0–100 that changes only by deltas pushed into a subject; the
 * subscription applies each delta, clamps the result and raises ValueChanged.
 */
namespace MyBear.Character
{
    using System;
    using Enums;
    using Game;
    using Newtonsoft.Json;
    using UniRx;
    using UnityDI;

    public abstract class Parametr : DependencyObject
    {
        [JsonIgnore]
        public Action<float> ValueChanged = a => { };

        public float Value = 100;
        
        private readonly ISubject<float> _obs;

        protected Parametr()
        {
            _obs = new Subject<float>();
            // The method group binds to the most-derived OnNext, so a subclass override handles
            // every delta.
            _obs.Subscribe(OnNext);
        }

        protected virtual void OnNext(float delta)
        {
            Value += delta;
            if (Value < 0)
                Value = 0;

            if (Value > 100)
                Value = 100;
            
            ValueChanged(Value);
        }

        public virtual void SetDebugValue(float value)
        {
            // Turns the target into a delta; Value 30 and target 80 give +50.
            var delta = value - Value;
            _obs.OnNext(delta);
        }

        [JsonIgnore]
        public ISubject<float> Subject => _obs;
    }
}
