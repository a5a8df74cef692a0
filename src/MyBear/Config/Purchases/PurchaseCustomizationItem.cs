/*
 * The beginner pack: hard and soft currency, sticker packs and a set of clothes unlocked by their ids.
 */
using System.Collections.Generic;

namespace MyBear.Config.Purchases
{
	public class PurchaseCustomizationItem : Purchase
	{
		public int MoneyHard;
		public int MoneySoft;
		public int StickerPackCount;
		public List<string> ItemIds = new List<string>();
	}
}
