/*
 * A sticker slot of an image: the sticker id, its rarity, its orientation and its cell (x, y) in
 * the image's grid.
 */
using System;

namespace MyBear.Config.Album
{
	[Serializable]
	public class Slot
	{
		public string Id;
		public Rarity Rarity;
		public bool Vertical;
		public int x;
		public int y;
	}
}
