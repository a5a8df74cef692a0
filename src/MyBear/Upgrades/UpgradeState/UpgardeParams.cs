/*
 * Stores the player's upgrade progress for saving: the items owned, time upgrades, per-environment
 * category entries and the ids of items marked as new. Adding an owned item saves at once and
 * announces an upgrade finish when the item is an upgrade item. Changes to the new-item list
 * publish the new count through SubjectNewItemsChanged. Injected services and the subject are left
 * out of Json.
 */
using MyBear.Game;
using Config.MyBearConfig.Items.UpgardableItems;
using Config.MyBearConfig.UpgardableItems;
using MyBear.Store;
using MyBear.Character.Actions;
using MyBear.Enums;
using MyBear.UI;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityDI;
using UniRx;

namespace MyBear.Upgrades.UpgradeState
{
    /// <summary>
    /// Pairs a category with the item recorded for it.
    /// </summary>
    public class CategoryParametr
    {
        public Categories Category;
        public EnvironmentItem EnvironmentItem;
    }

    public class EnviromentParams
    {
        public EnviromentEnum Enviroment;
        public List<CategoryParametr> CategoryParams;
    }

    public class UpgradeParams : DependencyObject
    {
        [JsonIgnore]
        [Dependency]
        public ActionsHandler ActionsHandler { get; set; }
        [JsonIgnore]
        [Dependency]
        public ConfigProviderProxy ConfigProviderProxy { get; set; }

        private Subject<int> _subjectNewItemsChanged = new Subject<int>();
        
        public List<EnvironmentItem> TimeUpgrades;
        public List<EnviromentParams> UpgradeState;

        [JsonProperty]
        private List<string> _newItems;

        [JsonProperty]
        private readonly List<EnvironmentItem> _availableItems;

        public UpgradeParams()
        {
            _availableItems = new List<EnvironmentItem>();
            UpgradeState = new List<EnviromentParams>();
            TimeUpgrades = new List<EnvironmentItem>();
            _newItems = new List<string>();
        }
        
        public Subject<int> SubjectNewItemsChanged
        {
            get { return _subjectNewItemsChanged; }
        }
        
        public void AddAvailableItem(EnvironmentItem item)
        {
            // Duplicates are kept, and the save runs for every item after the action event.
            _availableItems.Add(item);
            if (item is UpgradeItem)
            {
                ActionsHandler.Subject.OnNext(ActionEnum.UpgradeFinish);
            }
            SaveController.SaveState();
        }

        public IEnumerable<EnvironmentItem> GetAvailableItemsOfCategory(Categories category)
        {
            // Lazy: the filter runs when the result is enumerated, so it reflects items added
            // later.
            return _availableItems.Where(i => i.Category == category);
        }

        public bool AvailableItemsContains(string id)
        {
            return _availableItems.Any(i => i.Id == id);
        }

        public void AddNewItem(string id)
        {
            // Duplicates count separately, and RemoveNewItem removes one occurrence, so an id
            // added twice stays new after one removal.
            _newItems.Add(id);
            _subjectNewItemsChanged.OnNext(_newItems.Count);
        }

        public void RemoveNewItem(string id)
        {
            _newItems.Remove(id);
            _subjectNewItemsChanged.OnNext(_newItems.Count);
        }

        public bool NewItemContains(string id)
        {
            return _newItems.Contains(id);
        }

        public bool HasNewItems()
        {
            return _newItems.Count > 0;
        }

        public int GetNewItemCountByCategory(Categories categories)
        {
            // Counts the configured items in the category whose Id is marked new. Each configured
            // item counts once, even if its id was added twice.
            return ConfigProviderProxy.ConfigProvider.UpgradableItemsConfig.EnviromentItems.Where(x => x.Category == categories).Count(x => NewItemContains(x.Id));
        }
    }
}
