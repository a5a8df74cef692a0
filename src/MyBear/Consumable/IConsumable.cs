/*
 * Pairs an untyped item with whether it is added or removed.
 */
using MyBear.Enums;

namespace MyBear.Consumable
{
	public interface IConsumable
	{
		object Item { get; }
		ConsumeEnum ConsumeEnum { get; }
	}
}
