/*
 * A slot that takes UpgradeItem objects, paired with UpgradeSlotBehavior by SlotBehaviorFactory.
 * ItemType is set in Awake after the base Awake runs.
 */
using System;
using Config.MyBearConfig.Items.UpgardableItems;
using MyBear.Game;
using UnityDI;
using UnityEngine;

namespace MyBear.Upgrades
{
    public class UpgradableItemSlot : EnviromentSlot
    {
        public GameObject TutorPosStart;
        public GameObject TutorPosFinish;

        public override Type ItemType { get; protected set; }

        public override void Awake()
        {
            base.Awake();
            ItemType = typeof(UpgradeItem);
        }
    }
}
