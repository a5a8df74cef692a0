/*
 * The sticker album: blocks of pages of images made of sticker slots, the sticker store offers,
 * the pack contents (stickers per pack, chance of each rarity, soft reward for a duplicate of each
 * rarity) and the timings of the album's animations. Arrays by rarity are indexed by (int)Rarity.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MyBear.Config.Album
{
	public class AlbumConfig : ScriptableObject
	{
		public List<Block> Blocks;

		[Space]
		public PurchaseSlot[] PurchaseSlots;
		public PurchaseSlot SingleStickerSlot;
		public float TimerDuration;
		public float TimerFadingDuration;

		[Space]
		public int StickersInPackCount;
		public float[] RarityChances;
		public int[] DublicateRewards;

		[Space]
		public float RarityTextFadeInDuration;
		public float TurningStickerHidingTime;
		public float StickerReturnTime;
		public float HandStickerRevealNumberTime;
		public float SlotNumberRevealTime;
		public float SlotNumberRevealDuration;
		public float StickerAreaPercentage;

		[Space]
		public float FullScreenImageScale;
		public float FullScreenFaderFadeInTime;
		public float FullScreenImageFadeInTime;
		public float FullScreenImageScalingTime;
		public float FullScreenFadeOutTime;

		[Space]
		public float ButtonPackPulseScale;
		public float ButtonPackPulseTime;
		public float DeckFadeTime;
		public float PageMoneyPulseTime;
		public float PageMoneyPulseScale;

		public IEnumerable<Page> GetPages()
		{
			return Blocks.SelectMany(b => b.Pages);
		}

		public IEnumerable<CollectibleImage> GetImages()
		{
			return GetPages().SelectMany(p => p.Images);
		}

		public IEnumerable<Slot> GetSlots()
		{
			return GetImages().SelectMany(i => i.Slots);
		}

		public Slot GetSlot(string id)
		{
			return GetSlots().FirstOrDefault(s => s.Id == id);
		}
	}
}
