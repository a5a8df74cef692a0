/*
 * Base of the room items the player can upgrade or change: its id (and the id of the item spawned
 * in derived slots), room, category, order in the category, unlock level, start availability, XP
 * bonus when bought and analytics event. UpgradeEndTime is set while a timed upgrade runs and is
 * saved with the item.
 */
using System;
using Config.MyBearConfig.Items.UpgardableItems;
using MyBear.Enums;
using MyBear.Stat;
using Newtonsoft.Json;
using UnityUi.Localization;

namespace Config.MyBearConfig.UpgardableItems
{
    [Serializable]
    public abstract class EnvironmentItem
    {
        public string Id;
        public string DerivedId;
        public string Description;
        public Categories Category;
        public EnviromentEnum EnviromentType;
        public bool AvailableOnStart;
        public int Order;
        public int Level;
        public float ExperienceBuy;
        public StatEvent StatEvent;
        public DateTime UpgradeEndTime;

        [JsonIgnore]
        public string LocalizedDescription
        {
            get { return Localization.Get(Description); }
        }
    }
}
