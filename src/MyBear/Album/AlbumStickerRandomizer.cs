/*
 * Draws stickers for sticker packs and picks the single sticker sold in the sticker store.
 * Stickers are drawn from the first block that still has stickers the player does not own, so
 * every sticker in hand belongs to a page the album already shows; within the block a sticker is
 * chosen with the chance of its rarity. A new sticker goes into the hand; a duplicate pays the
 * soft reward of its rarity.
 */
using System.Collections.Generic;
using System.Linq;
using MyBear.Config.Album;
using MyBear.Game;
using MyBear.GameState;
using MyBear.Store;
using MyBear.UI;
using UnityDI;

namespace MyBear.Album
{
    /// <summary>
    /// Each draw in a pack looks up the current block again, so a sticker added earlier in the same
    /// pack counts at once and can move later draws into the next block. A slot is picked by
    /// weighted chance from RarityChances. Its id then decides between adding it to the hand and
    /// paying DublicateRewards in soft currency. StickerPackOpenedIndex goes up once per pack.
    /// SingleSticker is picked on first read and kept until SetSpecialSlotSingleSticker runs again,
    /// and finding the current block also stores its index in StickerPackBlockIndex.
    /// </summary>
    public class AlbumStickerRandomizer : DependencyObject
    {
        private string _singleSticker;

        [Dependency]
        public ConfigProviderProxy ConfigProviderProxy { get; set; }

        [Dependency]
        public GameStateProvider GameStateProvider { get; set; }

        private AlbumConfig Config
        {
            get { return ConfigProviderProxy.ConfigProvider.AlbumConfig; }
        }

        private AlbumParams AlbumParams
        {
            get { return GameStateProvider.GameState.AlbumParams; }
        }

        public string SingleSticker
        {
            get
            {
                // The first read picks a sticker; later reads return the same id until
                // SetSpecialSlotSingleSticker is called again.
                if (_singleSticker == null)
                {
                    SetSpecialSlotSingleSticker();
                }

                return _singleSticker;
            }
        }

        public StickerFromPackResult[] GetStickersFromStickerPack()
        {
            var result = new StickerFromPackResult[Config.StickersInPackCount];

            for (var i = 0; i < result.Length; i++)
            {
                // The block is looked up for every sticker, because the previous draw may have
                // filled the last empty slot of its block.
                var slot = GetRandomSlot(GetCurrentBlockSlots().ToList());
                var original = !AlbumParams.HasSticker(slot.Id);
                // A rarity with no entry in DublicateRewards gives 0, so that duplicate pays
                // nothing.
                var reward = original ? 0 : GetByRarity(Config.DublicateRewards, slot.Rarity);

                if (original)
                {
                    AlbumParams.AddNewSticker(slot.Id);
                }
                else if (reward > 0)
                {
                    GameStateProvider.GameState.Money.AddMoney(Currencies.Soft, reward);
                }

                result[i] = new StickerFromPackResult {Slot = slot, Original = original, DublicateReward = reward};
            }

            AlbumParams.StickerPackOpenedIndex++;
            return result;
        }

        public void SetSpecialSlotSingleSticker()
        {
            // Unowned stickers of the current block come first; when the album is complete this
            // list is empty and any slot of the album may be picked.
            var slots = GetCurrentBlockSlots().Where(s => !AlbumParams.HasSticker(s.Id)).ToList();
            _singleSticker = GetRandomSlot(slots.Count > 0 ? slots : Config.GetSlots().ToList()).Id;
        }

        public bool IsAlbumComplete()
        {
            return Config.GetSlots().All(s => AlbumParams.HasSticker(s.Id));
        }

        private IEnumerable<Slot> GetCurrentBlockSlots()
        {
            var blockIndex = Config.Blocks.FindIndex(b => b.Pages.SelectMany(p => p.Images).SelectMany(i => i.Slots)
                .Any(s => !AlbumParams.HasSticker(s.Id)));
            // No block has a missing sticker, so the whole album is drawn from and
            // StickerPackBlockIndex keeps its last value.
            if (blockIndex < 0)
            {
                return Config.GetSlots();
            }

            AlbumParams.StickerPackBlockIndex = blockIndex;
            return Config.Blocks[blockIndex].Pages.SelectMany(p => p.Images).SelectMany(i => i.Slots);
        }

        private Slot GetRandomSlot(List<Slot> slots)
        {
            var weights = slots.Select(s => GetByRarity(Config.RarityChances, s.Rarity)).ToList();
            var total = weights.Sum();
            if (total <= 0f)
            {
                return slots[UnityEngine.Random.Range(0, slots.Count)];
            }

            // The value is reduced by each weight until it goes below zero: with weights 0.5, 0.3
            // and 0.2 and a value of 0.6, it is 0.1 after the first slot and -0.2 after the
            // second, so the second slot is chosen.
            var value = UnityEngine.Random.Range(0f, total);
            for (var i = 0; i < slots.Count; i++)
            {
                value -= weights[i];
                if (value < 0f)
                {
                    return slots[i];
                }
            }

            // This is reached when the value never drops below zero, as when the draw equals the
            // total.
            return slots[slots.Count - 1];
        }

        private static T GetByRarity<T>(T[] values, Rarity rarity)
        {
            return values != null && (int) rarity < values.Length ? values[(int) rarity] : default(T);
        }
    }
}
