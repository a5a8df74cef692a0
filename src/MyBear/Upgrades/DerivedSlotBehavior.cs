/*
 * Fills a slot by spawning the object for the start item's DerivedId under the slot's transform,
 * destroying whatever the slot held first.
 */
using Config.MyBearConfig;
using Config.MyBearConfig.UpgardableItems;
using UnityEngine;

namespace MyBear.Upgrades
{
    public class DerivedSlotBehavior : SlotBehavior
    {
        public override GameObject ChangeItem(EnvironmentItem item)
        {
            return new GameObject();
        }

        public override GameObject FillSlot(EnvironmentItem startItem)
        {
            if (Slot.ItemInSlot != null)
            {
                // Removes the old object so that a refill leaves one spawned item under the slot.
                Object.Destroy(Slot.ItemInSlot);
            }
            return ObjectSpawner.SpawnItem(startItem.DerivedId, Slot.transform);
        }

        public override void BuyFromSlot(bool hide, EnvironmentItem item)
        {
        }
    }
}
