/*
 * Slot subclass whose Awake sets ItemType to the CustomizationItem config type after the base
 * Awake runs.
 */
using System;

namespace MyBear.Upgrades
{
    public class CustomizationItemSlot : EnviromentSlot
    {
        public override Type ItemType { get; protected set; }

        public override void Awake()
        {
            base.Awake();
            ItemType = typeof(global::Config.MyBearConfig.Items.UpgardableItems.CustomizationItem);
        }
    }
}
