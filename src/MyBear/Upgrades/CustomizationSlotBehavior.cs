/*
 * Slot behavior for customization slots that replaces the slot's object: it destroys the current
 * one, spawns the item's id under the slot transform and records the result as ItemInSlot.
 */
using UnityEngine;

namespace MyBear.Upgrades
{
    public class CustomizationSlotBehavior : SlotBehavior
    {
        public override GameObject ChangeItem(global::Config.MyBearConfig.UpgardableItems.EnvironmentItem item)
        {
            // Unlike FillSlot, this expects ItemInSlot to be set already; FillSlot accepts an
            // empty slot.
            var go = Slot.ItemInSlot;
            Object.Destroy(go.gameObject);
            var newItem = ObjectSpawner.SpawnItem(item.Id, Slot.transform);
            Slot.ItemInSlot = newItem;
            return newItem;
        }

        public override GameObject FillSlot(global::Config.MyBearConfig.UpgardableItems.EnvironmentItem startItem)
        {
            if (Slot.ItemInSlot != null)
            {
                Object.Destroy(Slot.ItemInSlot.gameObject);
            }
            var go = ObjectSpawner.SpawnItem(startItem.Id, Slot.transform);
            Slot.ItemInSlot = go;
            return go;
        }

        public override void BuyFromSlot(bool hide, global::Config.MyBearConfig.UpgardableItems.EnvironmentItem item)
        {
        }
    }
}
