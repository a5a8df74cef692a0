/*
 * The room items: upgrades and decorations. EnviromentItems lists both, as the same instances.
 */
using System.Collections.Generic;
using System.Linq;
using Config.MyBearConfig.Items.UpgardableItems;
using Config.MyBearConfig.UpgardableItems;
using UnityEngine;

namespace Config.MyBearConfig.Upgardes
{
    public class UpgradableItemsConfig : ScriptableObject
    {
        public List<UpgradeItem> UpgradableItems;
        public List<CustomizationItem> CustomizationItems;

        public IEnumerable<EnvironmentItem> EnviromentItems
        {
            get { return UpgradableItems.Cast<EnvironmentItem>().Concat(CustomizationItems); }
        }
    }
}
