/*
 * A sticker pack in a chest, with the food that stands beside it.
 */
using System;

namespace Config.MyBearConfig.Chest
{
    [Serializable]
    public class StickerPackItem : ChestItem
    {
        public EatableItem Eat;
    }
}
