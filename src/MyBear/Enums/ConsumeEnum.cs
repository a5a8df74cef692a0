/*
 * Direction of a consumable change: Add is 0, Remove is 1.
 */
namespace MyBear.Enums
{
	public enum ConsumeEnum
	{
		Add,
		Remove	
	}
}
