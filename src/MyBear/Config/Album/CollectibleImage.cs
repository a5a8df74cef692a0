/*
 * An image on an album page, made of sticker slots laid out on an x/y grid; completing it gives
 * RewardItem (may be empty). Scale sizes its slots against the standard slot size.
 */
using System;
using System.Collections.Generic;

namespace MyBear.Config.Album
{
	[Serializable]
	public class CollectibleImage
	{
		public List<Slot> Slots;
		public string RewardItem;
		public float Scale = 1f;
		public bool Vertical;
	}
}
