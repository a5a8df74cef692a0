/*
 * Base for logic that depends on the slot type. SlotBehaviorFactory sets Slot before returning an
 * instance, and the three abstract methods replace, fill or buy from that slot.
 */
using Config.MyBearConfig.UpgardableItems;
using MyBear.Game;
using MyBear.Spawner;
using UnityDI;
using UnityEngine;
using Config.MyBearConfig.Items.UpgardableItems;
using MyBear.Enums;
using MyBear.UI.View;

namespace MyBear.Upgrades
{
    public abstract class SlotBehavior : DependencyObject
    {
        [Dependency]
        public ObjectSpawner ObjectSpawner { get; set; }

        public EnviromentSlot Slot;

        public abstract GameObject ChangeItem(EnvironmentItem item);

        public abstract GameObject FillSlot(EnvironmentItem startItem);

        public abstract void BuyFromSlot(bool hide, EnvironmentItem item);
    }
}
