/*
 * The chests: the prize chests given per level, the delay (M1, s) before a chest appears and the shake
 * period (M2, s), the chest bought for currency and the free time chest.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Config.MyBearConfig.Chest
{
    public class ChestConfig : ScriptableObject
    {
        public List<ChestPrize> Chests = new List<ChestPrize>();
        public float M1;
        public float M2;
        public RandomChest RandomChest = new RandomChest();
        public TimeChest TimeChest = new TimeChest();
    }
}
