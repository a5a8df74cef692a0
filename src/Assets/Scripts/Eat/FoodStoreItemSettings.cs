/*
 * Holds Inspector-edited data for one food store: a name, three sprites (the store image, its
 * decor and its locked image), the level at which the store unlocks, and a sound.
 * FoodStoreSettings.ConfigureStore copies each of these values into its own fields. This class is
 * a plain data carrier with pass-through properties and no checks of its own. Nothing here limits
 * the range of UnlockLevel.
 */
using System;using DRARITEC.Audio;
using UnityEngine;

namespace Assets.Scripts.Eat
{
    [Serializable]
    public class FoodStoreItemSettings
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
        private Sprite _storeLockSprite;

        [SerializeField] 
        private Sound _sound;

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public Sprite StoreSprite
        {
            get { return _storeSprite; }
            set { _storeSprite = value; }
        }

        public Sprite StoreDecorSprite
        {
            get { return _storeDecorSprite; }
            set { _storeDecorSprite = value; }
        }

        public Sprite StoreLockSprite
        {
            get { return _storeLockSprite; }
            set { _storeLockSprite = value; }
        }

        public int UnlockLevel
        {
            get { return _unlockLevel; }
            set { _unlockLevel = value; }
        }

        public Sound Sound
        {
            get { return _sound; }
            set { _sound = value; }
        }
    }
}
