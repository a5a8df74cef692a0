/*
 * Base data for any customization item. Besides its id, price, bonuses and unlock level, it holds
 * ear-hiding flags and a face atlas that CustomizationItemSelector reads while dressing the model.
 * Localization and statistics events are derived on each access.
 */
using System;
using MyBear.LocalizationHelpers;
using MyBear.Stat;
using UnityEngine;
using UnityUi.Localization;

namespace MyBear.Character.Customization
{
    [Serializable]
    public abstract class Item : ILocalized
    {
        public string Name;
        public string LocalizationKey;
        public string Id;
        public string EventName;
        public CustomizationItemTypes Type;
        public float Price;
        public float BonusBought;
        public float BonusWorn;
        public int LevelUnblock;
        public bool HideLeftEar;
        public bool HideRightEar;
        public Texture FaceAtlasTexture;
        
        /// <summary>
        /// Looked up again on every access, so it follows the active language.
        /// </summary>
        public string LocalizedName => Localize(LocalizationKey);
        public StatEvent StatEvent => new StatEvent(EventName);
        /// <summary>
        /// Prefixes the item's event name; for EventName E the result is Overcome_Level_E.
        /// </summary>
        public StatEvent StatEventOvercomeLevel => new StatEvent($"Overcome_Level_{StatEvent.EventName}");

        public override string ToString()
        {
            return string.Format("Name = {0}, Id = {1}", Name, Id);
        }
        
        public string Localize(string key)
        {
            return Localization.Get(key);
        }
    }
}
