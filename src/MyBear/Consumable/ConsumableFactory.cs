/*
 * Maps a consumable type to its handler's subject. Only Eatable is registered, and any other type
 * makes the dictionary lookup throw KeyNotFoundException.
 */
using System;
using System.Collections.Generic;
using MyBear.Eat;
using UniRx;

namespace MyBear.Consumable
{
    public class ConsumableFactory
    {
        private readonly Dictionary<Type, BaseConsumable> _baseConsumables = new Dictionary<Type, BaseConsumable>
        {
            {typeof(Eatable), new EtablesConsumable()}
        };

        public ISubject<IConsumable> GetSubject(Type type)
        {
            return _baseConsumables[type].GetSubject();
        }
    }
}
