/*
 * Pairs an upgrade state value with a slot's runtime Type.
 */
using MyBear.Enums;
using System;

namespace MyBear.Upgrades
{
    public class ItemState
    {
        public UpgradeStateEnum State;
        public Type SlotType;
    }
}
