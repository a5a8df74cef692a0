/*
 * Adds nothing to UpgradableItemSlot; all its behavior is inherited.
 */
using Config.MyBearConfig.Items.UpgardableItems;
using UnityEngine;
using UnityEngine.UI;

namespace MyBear.Upgrades
{
    public class DerivedUpgSlot : UpgradableItemSlot
    {

    }
}
