/*
 * A room item bought as an upgrade of the previous grade: at once for FastPrice, over Time seconds
 * for LongPrice, or a running timed upgrade finished early for TimeFastPricre.
 */
using System;
using Config.MyBearConfig.UpgardableItems;

namespace Config.MyBearConfig.Items.UpgardableItems
{
    [Serializable]
    public class UpgradeItem : EnvironmentItem
    {
        public CurrencyPrice FastPrice;
        public CurrencyPrice LongPrice;
        public CurrencyPrice TimeFastPricre;
        public float Time;
    }
}
