/*
 * The content of one level's chest; kept in the save while the chest waits to be opened.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

namespace Config.MyBearConfig.Chest
{
    [Serializable]
    public class ChestPrize
    {
        public string Id;
        public int Level;
        [JsonIgnore] public GameObject GameObject;
        public List<EatableItem> Eatable = new List<EatableItem>();
        public List<CurrencyItem> Currencies = new List<CurrencyItem>();
        public List<StickerItem> Stickers = new List<StickerItem>();
        public List<StickerPackItem> StickerPacks = new List<StickerPackItem>();

        [JsonIgnore]
        public IEnumerable<ChestItem> AllItems
        {
            get { return Eatable.Cast<ChestItem>().Concat(Currencies).Concat(Stickers).Concat(StickerPacks); }
        }
    }
}
