/*
 * One level: its number, the XP needed to reach it (0 or less takes the value of a lower level),
 * whether the bear grows up at it, its money and sticker-pack rewards, the hard price of skipping
 * it and the chest icons shown on the map.
 */
using System;
using MyBear.Store;
using UnityEngine;

namespace MyBear.Config
{
    [Serializable]
    public class Level
    {
        public int LevelVal;
        public int Experience;
        public bool IncreaseAge;
        public Currencies Currency;
        public int Money;
        public int StickersBoosters;
        public int LevelHardCurrencyValue;
        public Sprite[] ChestIcons;
    }
}
