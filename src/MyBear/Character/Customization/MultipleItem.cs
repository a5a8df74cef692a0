/*
 * A costume item that supplies one slot per category.
 */
using System;

namespace MyBear.Character.Customization
{
    [Serializable]
    public class MultipleItem : Item
    {
        /// <summary>
        /// Fixes the slot order: Body 0, Face 1, Hat 2, Skin 3. The four slots built in the
        /// constructor rely on this order.
        /// </summary>
        public static readonly Categories[] Categories = new[] {global::MyBear.Character.Customization.Categories.Body,
            global::MyBear.Character.Customization.Categories.Face, global::MyBear.Character.Customization.Categories.Hat,
            global::MyBear.Character.Customization.Categories.Skin};

        public MultipleItemSlot[] Slots;
        public MultipleItem()
        {
            Slots = new[] {new MultipleItemSlot(), new MultipleItemSlot(),
                new MultipleItemSlot(), new MultipleItemSlot()};
        }

        /// <summary>
        /// Maps the category to its position in Categories. A category missing from that array
        /// gives -1, and the array access throws.
        /// </summary>
        public MultipleItemSlot GetSlot(Categories category)
        {
            return Slots[Array.IndexOf(Categories, category)];
        }
    }
}
