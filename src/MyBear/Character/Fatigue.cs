/*
 * Fatigue parameter that adds sleep and bed state with change events.
 */
using System;

namespace MyBear.Character
{
    [ConfigParametr]
    public class Fatigue : Parametr
    {
        /// <summary>
        /// The events start with empty handlers, so they can be invoked without null checks.
        /// </summary>
        public event Action OnMaxValue = () => {};
        public event Action Awoke = () => {};
        public event Action<bool> InBedChange = b => {};

        private bool _inBed;
        public bool Sleeping
        {
            get { return _sleeping; }
            // Awoke fires only on a change from sleeping to awake.
            set
            {
                if (_sleeping && !value)
                {
                    Awoke();
                }
                _sleeping = value;
            }
        }

        public bool InBed
        {
            get { return _inBed; }
            // InBedChange fires on every set, even when the value does not change.
            set
            {
                _inBed = value;
                InBedChange(value);
            }
        }
        
        private bool _sleeping;

        protected override void OnNext(float delta)
        {
            base.OnNext(delta);
            // Checked after the base update, and only an exact 100 fires OnMaxValue.
            if (Value == 100)
            {
                OnMaxValue();
            }
        }

    }
}
