/*
 * One sticker drawn from a pack: its slot, whether it is new to the player and, for a duplicate,
 * the soft currency paid for it.
 */
namespace MyBear.Config.Album
{
	public class StickerFromPackResult
	{
		public Slot Slot;
		public bool Original;
		public int DublicateReward;
	}
}
