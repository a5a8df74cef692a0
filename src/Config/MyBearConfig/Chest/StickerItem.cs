/*
 * An album sticker in a chest; Eat is given instead once the album is complete.
 */
using System;

namespace Config.MyBearConfig.Chest
{
    [Serializable]
    public class StickerItem : ChestItem
    {
        public EatableItem Eat;
    }
}
