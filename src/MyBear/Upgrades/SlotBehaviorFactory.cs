/*
 * Maps each slot's exact runtime type to one behavior instance, created once per factory.
 * GetBehavior rebinds that shared instance to the given slot, so a later call for a slot of the
 * same type retargets it. An unmapped type throws KeyNotFoundException.
 */
using System;
using System.Collections.Generic;

namespace MyBear.Upgrades
{
    public class SlotBehaviorFactory
    {
        private readonly Dictionary<Type, SlotBehavior> _behaviors =
            new Dictionary<Type, SlotBehavior>
            {
                {typeof(UpgradableItemSlot), new UpgradeSlotBehavior()},
                {typeof(CustomizationItemSlot), new CustomizationSlotBehavior()},
                {typeof(DerivedUpgSlot), new DerivedSlotBehavior()},
                {typeof(DerivedCstSlot), new DerivedSlotBehavior()}
        };

        public SlotBehavior GetBehavior(EnviromentSlot slot)
        {
            var behavior = _behaviors[slot.GetType()];
            behavior.Slot = slot;
            return behavior;
        }
    }
}
