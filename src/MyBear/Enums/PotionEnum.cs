/*
 * Potion kinds: None at 0, and five potions valued 1 to 5.
 */
namespace MyBear.Enums
{
	public enum PotionEnum
	{
		None,
		EnergyPotion,
		MegaPotion,
		HungerPotion,
		YouthPotion,
		GrowthPotion
	}
}
