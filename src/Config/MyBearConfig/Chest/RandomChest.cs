/*
 * The chest with a random prize: its opening price, the currency amounts it may give, the pictures of
 * its prizes and the chance (in percent, summing to 100) of each prize.
 */
using System;
using MyBear.Store;
using Newtonsoft.Json;
using UnityEngine;

namespace Config.MyBearConfig.Chest
{
    [Serializable]
    public class RandomChest
    {
        public int CurrencyCount;
        public Currencies Currencies;
        public int SoftCount;
        public int HardCount;
        [JsonIgnore] public Sprite Soft;
        [JsonIgnore] public Sprite Hard;
        [JsonIgnore] public Sprite Sticker;
        [JsonIgnore] public Sprite StickerPacK;
        public float EatChance;
        public float SoftChance;
        public float HardChance;
        public float StickerChance;
        public float StickerPackChance;
    }
}
