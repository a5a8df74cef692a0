/*
 * Pairs an item with the consume operation to apply to it. Both values are fixed at construction.
 */
using MyBear.Enums;

namespace MyBear.Consumable
{
    public class ConsumableItem: IConsumable
    {
        public ConsumableItem(object item, ConsumeEnum consumetype)
        {
            Item = item;
            ConsumeEnum = consumetype;
        }

        public object Item { get; private set; }

        public ConsumeEnum ConsumeEnum { get; private set; }
    }
}
