/*
 * Holds the sticker-album part of the saved game state: stickers in hand, stickers placed in the
 * album, and unopened sticker packs. Json.NET persists the private lists and the pack count
 * through JsonProperty, along with the public fields. Changes to the hand count and the pack count
 * are pushed through UniRx subjects so the UI can react. Completion of images, pages and blocks
 * counts only stickers placed in the album. Most changes call SaveController.SaveState right away.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MyBear.Config.Album;
using Newtonsoft.Json;
using UniRx;
using UnityEngine;

namespace MyBear.Album
{
    [Serializable]
    public class AlbumParams
    {
        /// <summary>
        /// Each hand change emits the new hand count, not the id that changed.
        /// </summary>
        private readonly Subject<int> _subjectHandChanged = new Subject<int>();

        [JsonProperty]
        private readonly List<string> _stickersHand;

        [JsonProperty]
        private readonly List<string> _stickersAlbum;

        [JsonProperty]
        private int _stickerPackCount;

        private readonly Subject<int> _subjectStickerPackChanged = new Subject<int>();

        public bool HasNew;

        public bool _hasNewStickers;

        public bool IsSingleStickerAvailable = true;

        public int SelectedPageIndex;

        public int PacksAddedWithLevelCount;

        public int StickerPackOpenedIndex;

        public int StickerPackBlockIndex;

        public DateTime TimerEnd;

        public AlbumParams()
        {
            _stickersHand = new List<string>();
            _stickersAlbum = new List<string>();
        }

        public UniRx.Subject<int> SubjectHandChanged
        {
            get { return _subjectHandChanged; }
        }

        public Subject<int> SubjectStickerPackChanged
        {
            get { return _subjectStickerPackChanged; }
        }

        public bool HasNewStickers
        {
            get { return _hasNewStickers; }
            set { _hasNewStickers = value; }
        }

        public int StickerPackCount
        {
            get { return _stickerPackCount; }
            // Every assignment, including ++ and --, emits the new count to
            // SubjectStickerPackChanged.
            private set
            {
                _stickerPackCount = value;
                _subjectStickerPackChanged.OnNext(_stickerPackCount);
            }
        }

        public void AddStickerPacks(int number)
        {
            // Zero is rejected too, so every accepted call raises the count and sets HasNew.
            if (number <= 0)
            {
                Debug.LogError("Can't add negative number of sticker packs.");
                return;
            }
            StickerPackCount += number;
            HasNew = true;
            SaveController.SaveState();
        }

        public void DecrementStickerPacks()
        {
            // The count never goes below zero. Unlike AddStickerPacks, this method does not call
            // SaveState.
            if (_stickerPackCount == 0)
            {
                Debug.LogError("Sticker packs count can't be less than zero.");
                return;
            }
            StickerPackCount--;
        }

        public int StickerCount
        {
            // Both lists can hold the same id more than once, and every copy is counted.
            get { return _stickersAlbum.Count + _stickersHand.Count; }
        }

        public int StickerHandCount
        {
            get { return _stickersHand.Count; }
        }

        public bool HasSticker(string id)
        {
            return _stickersHand.Contains(id) || _stickersAlbum.Contains(id);
        }

        public bool HasStickerHand(string id)
        {
            return _stickersHand.Contains(id);
        }

        public bool HasStickerAlbum(string id)
        {
            return _stickersAlbum.Contains(id);
        }

        public bool IsBlockComplete(Block block)
        {
            return block.Pages.All(IsPageComplete);
        }

        public bool IsPageComplete(Page page)
        {
            return page.Images.All(IsImageComplete);
        }

        /// <summary>
        /// Only album stickers count, so a slot whose sticker is still in hand is not complete. An
        /// image with no slots is complete, since All returns true on an empty sequence; the same
        /// holds for pages with no images and blocks with no pages.
        /// </summary>
        public bool IsImageComplete(CollectibleImage collectibleImage)
        {
            return collectibleImage.Slots.All(s => HasStickerAlbum(s.Id));
        }

        public void AddNewSticker(string id)
        {
            _stickersHand.Add(id);
            _subjectHandChanged.OnNext(_stickersHand.Count);
            HasNew = true;
            HasNewStickers = true;
            SaveController.SaveState();
        }

        public void MoveStickerToAlbum(string id)
        {
            // List.Remove takes only the first matching id. The id is added to the album even if
            // it was not in hand.
            _stickersHand.Remove(id);
            _subjectHandChanged.OnNext(_stickersHand.Count);
            _stickersAlbum.Add(id);
            SaveController.SaveState();
        }

        public IEnumerable<string> GetHandStickersToShow()
        {
            // The i < 1 bound yields at most one sticker, the oldest one in hand; an empty hand
            // yields nothing.
            for (int i = 0; i < _stickersHand.Count && i < 1; i++)
            {
                yield return _stickersHand[i];
            }
        }
    }
}
