/*
 * Asset holding the customization catalog: the single items, the costumes (MultipleItem) and the
 * purchase settings. Items are looked up by Id with a linear search that returns null when nothing
 * matches.
 */
using System.Collections.Generic;
using System.Linq;
using MyBear.Config.Purchases;
using UnityEngine;

namespace MyBear.Character.Customization
{
    public class CustomizationItemsConfig : ScriptableObject
    {
        public PurchaseSettingsCustomizationItem PurchaseSettings;
        public List<SingleItem> SingleItems;
        public List<MultipleItem> MultipleItems;
        /// <summary>
        /// Builds a new combined list on every access, single items first.
        /// </summary>
        public List<Item> Items => new List<Item>(SingleItems.Select(si => (Item)si).Concat(MultipleItems.Select(mi => mi)));

        /// <summary>
        /// Single items are searched first, so if an id appears in both lists the single item is
        /// returned.
        /// </summary>
        public Item GetItem(string id)
        {
            Item item = GetSingleItem(id);
            if (item != null)
            {
                return item;
            }

            return GetMultipleItem(id);
        }

        public SingleItem GetSingleItem(string id)
        {
            return SingleItems.FirstOrDefault(i => i.Id == id);
        }

        public MultipleItem GetMultipleItem(string id)
        {
            return MultipleItems.FirstOrDefault(i => i.Id == id);
        }
    }
}
