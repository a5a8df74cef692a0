/*
 * One costume slot: the item id it supplies and whether a player's single item may replace it.
 */
using System;
using MyBear.Store;

namespace MyBear.Character.Customization
{
    [Serializable]
    public class MultipleItemSlot
    {
        public bool Changeable;
        public string Id;
    }
}
