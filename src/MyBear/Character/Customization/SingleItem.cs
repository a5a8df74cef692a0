/*
 * A customization item that fills exactly one category of the character's outfit.
 */
using System;

namespace MyBear.Character.Customization
{
    [Serializable]
    public class SingleItem : Item
    {
        public Categories Category;
    }
}
