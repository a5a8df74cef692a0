/*
 * The food shops with their products and unlock levels.
 */
using System.Collections.Generic;
using MyBear.Eat;
using UnityEngine;

namespace MyBear.Config
{
    public class EatConfig : ScriptableObject
    {
        public List<FoodStoreSettings> FoodStores = new List<FoodStoreSettings>();
    }
}
