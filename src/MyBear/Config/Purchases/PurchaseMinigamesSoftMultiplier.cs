/*
 * A non-consumable product that multiplies the soft currency won in minigames.
 */
namespace MyBear.Config.Purchases
{
	public class PurchaseMinigamesSoftMultiplier : Purchase
	{
		public float SoftMultiplier;
	}
}
