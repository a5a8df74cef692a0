/*
 * Wallet holding hard and soft balances keyed by Currencies, serialized through the private
 * dictionary. Every successful addition or subtraction publishes the changed currency through
 * MoneyChangedSubject, so listeners can refresh balances.
 */
namespace MyBear.Store
{
    using System.Collections.Generic;
    using Extension;
    using Newtonsoft.Json;
    using UniRx;
    using UnityEngine;

    public class Money
    {
        [JsonProperty]
        private Dictionary<Currencies, int> _money;

        private readonly Subject<Currencies> _moneyChangedSubject = new Subject<Currencies>();

        public Subject<Currencies> MoneyChangedSubject
        {
            get { return _moneyChangedSubject; }
        }

        public Money()
        {
            // Only Hard and Soft are seeded, so any other currency throws KeyNotFoundException on
            // access.
            _money = new Dictionary<Currencies, int>
            {
                {Currencies.Hard, 0},
                {Currencies.Soft, 0}
            };
        }

        public int GetMoneyVal(Currencies currency)
        {
            return _money[currency];
        }

        public void AddMoney(Currencies currency, int added)
        {
            // Zero or negative additions are rejected with a warning, and no event is published.
            if (added <= 0)
            {
                Debug.LogWarningFormat("Can't add value {0}. Value must be greater than zero.", added);
                return;
            }
            _money[currency] += added;
            _moneyChangedSubject.OnNext(currency);
        }

        public bool SubstractMoney(Currencies currency, int subtrahend, out int notEnoughMoney)
        {
            // A negative amount fails with notEnoughMoney 0. A zero amount succeeds and publishes
            // an event without changing the balance.
            if (subtrahend < 0)
            {
                Debug.LogWarningFormat("Can't substract value {0}. Value must be greater than zero.", subtrahend);
                notEnoughMoney = 0;
                return false;
            }

            if (_money[currency] < subtrahend)
            {
                Debug.LogWarningFormat("Can't substract value {0}. There is only {1} of {2} currency.", subtrahend, _money[currency], currency);
                // Example: balance 30, cost 50 gives false and notEnoughMoney 20, and the balance
                // stays 30.
                notEnoughMoney = subtrahend - _money[currency];
                return false;
            }
            notEnoughMoney = 0;

            _money[currency] -= subtrahend;
            _moneyChangedSubject.OnNext(currency);
            return true;
        }
    }
}
