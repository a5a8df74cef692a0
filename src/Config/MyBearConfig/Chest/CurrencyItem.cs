/*
 * An amount of soft or hard currency in a chest.
 */
using System;
using MyBear.Store;

namespace Config.MyBearConfig.Chest
{
    [Serializable]
    public class CurrencyItem : ChestItem
    {
        public Currencies Currency;
        public int CurrencyValue;
    }
}
