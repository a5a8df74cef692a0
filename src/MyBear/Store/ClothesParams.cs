/*
 * Holds a player's clothing state: one chosen item id per category, a multiple-item id, the
 * available items, and a list of items flagged as new. The private fields are marked JsonProperty
 * so they are serialized along with the public ones. Every change to the new-item list pushes the
 * new count through SubjectNewItemsChanged.
 */
namespace MyBear.Store
{
    using System;
    using System.Collections.Generic;
    using Character.Customization;
    using Newtonsoft.Json;
    using UniRx;

    public class ClothesParams
    {
        [JsonProperty] private readonly string[] _singleItemIds;
        [JsonProperty] private List<string> _newItems;
        public string MultipleItemId;
        public List<string> AvailableItems;

        /// <summary>
        /// This order maps each category to its slot in _singleItemIds. A category missing here
        /// gives IndexOf -1, and the array access then throws.
        /// </summary>
        private readonly Categories[] _categories = { Categories.Hat, Categories.Face, Categories.Body, Categories.Skin };

        private Subject<int> _subjectNewItemsChanged = new Subject<int>();

        public ClothesParams()
        {
            _singleItemIds = new string[_categories.Length];
            AvailableItems = new List<string>();
            _newItems = new List<string>();
        }

        public Subject<int> SubjectNewItemsChanged
        {
            get { return this._subjectNewItemsChanged; }
        }

        public string GetSingleItemId(Categories category)
        {
            var index = Array.IndexOf(_categories, category);
            return _singleItemIds[index];
        }

        public void SetSingleItemId(Categories category, string id)
        {
            var index = Array.IndexOf(_categories, category);
            _singleItemIds[index] = id;
        }

        public void AddNewItem(string id)
        {
            _newItems.Add(id);
            _subjectNewItemsChanged.OnNext(_newItems.Count);
            // Only additions save state at once; removals persist only at the next save.
            SaveController.SaveState();
        }

        public void RemoveNewItem(string id)
        {
            // Duplicates are allowed. An id added twice counts twice, and Remove drops one
            // occurrence.
            _newItems.Remove(id);
            _subjectNewItemsChanged.OnNext(_newItems.Count);
        }

        public bool NewItemsContains(string id)
        {
            return _newItems.Contains(id);
        }

        public int NewItemsCount()
        {
            return _newItems.Count;
        }
    }
}
