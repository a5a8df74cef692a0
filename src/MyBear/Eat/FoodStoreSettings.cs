/*
 * Describes one food store as a set of Inspector fields plus the list of products it sells.
 * ConfigureStore overwrites the name, sprites, unlock level and sound from a
 * FoodStoreItemSettings, leaving Id and the product list unchanged. AddProduct appends one
 * product. A null argument to either method is ignored. LocalizedName treats Name as a
 * localization key.
 */
using System;
using System.Collections.Generic;using Assets.Scripts.Eat;
using DRARITEC.Audio;
using MyBear.LocalizationHelpers;
using UnityEngine;
using UnityUi.Localization;

namespace MyBear.Eat
{
    [Serializable]
    public class FoodStoreSettings : ILocalized
    {
        [SerializeField]
        private string _name;
        
        [SerializeField]
        private Sprite _storeSprite;
        
        [SerializeField]
        private Sprite _storeDecorSprite;
        
        [SerializeField]
        private int _unlockLevel;

        [SerializeField]
        private Sprite _lockSprite;
        
        /// <summary>
        /// Public and not copied by ConfigureStore, so it must be set separately.
        /// </summary>
        public int Id;

        [SerializeField]
        private Sound _sound;
     

        [SerializeField]
        private List<Eatable> _productsList = new List<Eatable>();

        public int UnlockLevel
        {
            get { return _unlockLevel; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public Sprite StoreSprite
        {
            get { return _storeSprite; }
        }

        public Sprite StoreDecorSprite
        {
            get { return _storeDecorSprite; }
        }

        /// <summary>
        /// Returns the live list, so callers' changes affect this store directly.
        /// </summary>
        public List<Eatable> StoreProducts
        {
            get { return _productsList; }
        }

        public Sprite LockSprite
        {
            get { return _lockSprite; }
        }

        public Sound Sound
        {
            get { return _sound; }
        }

        /// <summary>
        /// Looked up on each read, so a renamed store uses its new key at once.
        /// </summary>
        public string LocalizedName
        {
            get { return Localize(Name); }
        }

        public void ConfigureStore(FoodStoreItemSettings storeSettings)
        {
            if(storeSettings == null) return;
            _name = storeSettings.Name;
            _storeSprite = storeSettings.StoreSprite;
            _storeDecorSprite = storeSettings.StoreDecorSprite;
            _unlockLevel = storeSettings.UnlockLevel;
            _lockSprite = storeSettings.StoreLockSprite;
            _sound = storeSettings.Sound;
        }

        public void AddProduct(Eatable product)
        {
            if (product == null) return;
            // Duplicates are allowed, so the same product can be added twice.
            _productsList.Add(product);
        }

        public string Localize(string key)
        {
            return Localization.Get(key);
        }
    }
}
