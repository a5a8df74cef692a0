/*
 * Handles upgrade slots by replacing the object in the slot with one spawned from the item's Id
 * under the slot's transform.
 */
using Config.MyBearConfig.UpgardableItems;
using MyBear.Ui;
using UnityDI;
using UnityEngine;

namespace MyBear.Upgrades
{
    public class UpgradeSlotBehavior : SlotBehavior
    {
        [Dependency]
        public UiController UiController { get; set; }

        /// <summary>
        /// ChangeItem needs an item already in the slot, while FillSlot also works on an empty one.
        /// Unity's Destroy takes effect at the end of the frame, so the old and new objects coexist
        /// until then.
        /// </summary>
        public override GameObject ChangeItem(EnvironmentItem item)
        {
            var go = Slot.ItemInSlot;
            Object.Destroy(go.gameObject);
            var spawnItem = ObjectSpawner.SpawnItem(item.Id, Slot.transform);
            Slot.ItemInSlot = spawnItem;
            return spawnItem;
        }

        public override GameObject FillSlot(EnvironmentItem startItem)
        {
            if (Slot.ItemInSlot != null)
            {
                Object.Destroy(Slot.ItemInSlot.gameObject);
            }
            
            var spawnItem = ObjectSpawner.SpawnItem(startItem.Id, Slot.transform);
            Slot.ItemInSlot = spawnItem;
            return spawnItem;
        }

        public override void BuyFromSlot(bool hide, EnvironmentItem item)
        {
            // The item is not used here; only the hide flag matters.
            if (hide)
            {
                UiController.HideCurrentWindow();
            }
        }
    }
}
