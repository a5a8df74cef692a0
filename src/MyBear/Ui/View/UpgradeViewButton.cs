/*
 * Marks an upgrade button with the item category it opens.
 */
using Config.MyBearConfig.Items.UpgardableItems;
using UnityEngine;

namespace MyBear.UI.View
{
    public class UpgradeViewButton : MonoBehaviour
    {
        [SerializeField] private Categories _category;

        public Categories Category
        {
            get { return _category; }
        }
    }
}
