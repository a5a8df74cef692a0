/*
 * A collectible image on an album page: one slot view per sticker slot, each anchored to its cell
 * of the image's x/y grid (x from the left, y from the top), so the slots follow the image's size.
 * Slot views are numbered from StartIndex, the album-wide index of the image's first slot.
 */
using System.Collections.Generic;
using System.Linq;
using MyBear.Config.Album;
using UnityEngine;

namespace MyBear.UI.View.Album
{
    public class AlbumImage : MonoBehaviour
    {
        [SerializeField] private AlbumSlotBase _prefabSlot;

        [HideInInspector] public int StartIndex;

        private readonly List<AlbumSlotBase> _albumSlots = new List<AlbumSlotBase>();

        public IList<AlbumSlotBase> AlbumSlots
        {
            get { return _albumSlots; }
        }

        public CollectibleImage CollectibleImage { get; private set; }

        public void Init(CollectibleImage collectibleImage)
        {
            foreach (var albumSlot in _albumSlots)
            {
                Destroy(albumSlot.gameObject);
            }

            _albumSlots.Clear();
            CollectibleImage = collectibleImage;
            var columns = collectibleImage.Slots.Select(s => s.x).Distinct().OrderBy(x => x).ToList();
            var rows = collectibleImage.Slots.Select(s => s.y).Distinct().OrderBy(y => y).ToList();

            for (var i = 0; i < collectibleImage.Slots.Count; i++)
            {
                var slot = collectibleImage.Slots[i];
                var albumSlot = Instantiate(_prefabSlot, transform);
                var rectTransform = (RectTransform) albumSlot.transform;
                var column = columns.IndexOf(slot.x);
                var row = rows.IndexOf(slot.y);
                rectTransform.anchorMin = new Vector2((float) column / columns.Count, 1f - (float) (row + 1) / rows.Count);
                rectTransform.anchorMax = new Vector2((float) (column + 1) / columns.Count, 1f - (float) row / rows.Count);
                rectTransform.offsetMin = Vector2.zero;
                rectTransform.offsetMax = Vector2.zero;
                albumSlot.Index = StartIndex + i;
                albumSlot.Init(slot);
                _albumSlots.Add(albumSlot);
            }
        }
    }
}
