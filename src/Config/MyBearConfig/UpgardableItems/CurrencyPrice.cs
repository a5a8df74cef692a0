/*
 * A price of an upgradable item: the amount and the currency it is paid in.
 */
using System;
using MyBear.Store;

namespace Config.MyBearConfig.UpgardableItems
{
    [Serializable]
    public class CurrencyPrice
    {
        public int Price;
        public Currencies Currency;
    }
}
