/*
 * A room decoration (wallpaper, floor, window, linen...) bought for its own price.
 */
using System;
using Config.MyBearConfig.UpgardableItems;

namespace Config.MyBearConfig.Items.UpgardableItems
{
    [Serializable]
    public class CustomizationItem : EnvironmentItem
    {
        public CurrencyPrice CurrencyPrice;
    }
}
