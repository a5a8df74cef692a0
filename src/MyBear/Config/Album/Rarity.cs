/*
 * Album rarity tiers Common, Uncommon and Rare, valued 0 to 2.
 */
namespace MyBear.Config.Album
{
	public enum Rarity
	{
		Common,
		Uncommon,
		Rare
	}
}
