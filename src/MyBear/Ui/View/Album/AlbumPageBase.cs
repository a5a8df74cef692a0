/*
 * Base of the views that show an album page: builds an AlbumImage for each image of the page,
 * sized from the standard slot size times the image's scale (turned for horizontal images) and
 * its grid, and numbers their slots on from SlotStartIndex.
 */
using System.Collections.Generic;
using System.Linq;
using MyBear.Config.Album;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace MyBear.UI.View.Album
{
    public abstract class AlbumPageBase : SceneObject
    {
        [SerializeField] private RectTransform _imagesRoot;
        [SerializeField] private AlbumImage _prefabImage;
        [SerializeField] private Vector2 _standardSlotSize;

        protected readonly List<AlbumImage> Images = new List<AlbumImage>();
        protected int SlotStartIndex;

        public Vector2 StandardSlotSize
        {
            get { return _standardSlotSize; }
        }

        protected void InstantiateImages(Page page)
        {
            ClearImages();
            var slotIndex = SlotStartIndex;
            foreach (var collectibleImage in page.Images)
            {
                var slotSize = _standardSlotSize * collectibleImage.Scale;
                if (!collectibleImage.Vertical)
                {
                    slotSize = new Vector2(slotSize.y, slotSize.x);
                }

                var albumImage = Instantiate(_prefabImage, _imagesRoot);
                var columns = collectibleImage.Slots.Select(s => s.x).Distinct().Count();
                var rows = collectibleImage.Slots.Select(s => s.y).Distinct().Count();
                ((RectTransform) albumImage.transform).sizeDelta = new Vector2(slotSize.x * columns, slotSize.y * rows);
                albumImage.StartIndex = slotIndex;
                albumImage.Init(collectibleImage);
                slotIndex += collectibleImage.Slots.Count;
                Images.Add(albumImage);
            }
        }

        protected void ClearImages()
        {
            foreach (var image in Images)
            {
                Destroy(image.gameObject);
            }

            Images.Clear();
        }
    }
}
