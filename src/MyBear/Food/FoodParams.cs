/*
 * Holds the player's available food and the names of food stores marked as new. Each change to the
 * new-store list publishes the list's new count through SubjectNewFoodStoresCountChanged.
 */
using MyBear.Eat;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityDI;
using UniRx;

namespace MyBear.Food
{
    public class FoodParams
    {
        private List<Eatable> _eatables;

        [JsonProperty]
        private List<string> _newFoodStores;
        private Subject<int> _subjectNewFoodStoresCountChanged = new Subject<int>();

        public FoodParams()
        {
            _eatables = new List<Eatable>();
            _newFoodStores = new List<string>();
        }

        public List<Eatable> AvailableEat
        {
            get { return _eatables;}
            // Only assignment calls SaveController.SaveState; changing the returned list in place
            // does not save.
            set
            {
                _eatables = value;
                SaveController.SaveState();
            }
        }

        public Subject<int> SubjectNewFoodStoresCountChanged
        {
            get { return _subjectNewFoodStoresCountChanged; }
        }

        public void AddNewStore(string name)
        {
            // Duplicates count separately: adding "a" twice gives 2, and RemoveNewStore("a") then
            // gives 1 with "a" still present.
            _newFoodStores.Add(name);
            _subjectNewFoodStoresCountChanged.OnNext(_newFoodStores.Count);
        }

        public void RemoveNewStore(string name)
        {
            _newFoodStores.Remove(name);
            _subjectNewFoodStoresCountChanged.OnNext(_newFoodStores.Count);
        }

        public bool NewStoresContains(String name)
        {
            return _newFoodStores.Contains(name);
        }

        public int NewStoresCount()
        {
            return _newFoodStores.Count;
        }
    }
}
