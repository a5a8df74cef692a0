/*
 * An offer of the sticker store: its hard price, the sticker packs it gives, the discount shown
 * and the analytics event name.
 */
using System;

namespace MyBear.Config.Album
{
	[Serializable]
	public class PurchaseSlot
	{
		public int Price;
		public int StickerPackCount;
		public bool ShowDiscount;
		public int Discount;
		public string EventName;
	}
}
