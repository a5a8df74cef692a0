/*
 * A food (an Eatable id) in a chest.
 */
using System;

namespace Config.MyBearConfig.Chest
{
    [Serializable]
    public class EatableItem : ChestItem
    {
        public string Id;
    }
}
