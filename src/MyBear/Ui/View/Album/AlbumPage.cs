/*
 * A page of the album's scroll: either the images of a page, with the reward icon of an image
 * that gives an item on one of its free slots, or the reward page of the open block, with the
 * block's background and reward item (the RewardItemView on the same object). Tapping a free slot
 * reveals its number; tapping a complete image opens it full screen when CanShowFullScreenImage
 * allows it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MyBear.GameState;
using MyBear.ItemViewers;
using MyBear.Ui;
using MyBear.UI.Common;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace MyBear.UI.View.Album
{
    public class AlbumPage : AlbumPageBase, IScrollSnapItem<PageSettings>
    {
        [SerializeField] private GameObject _pageContent;
        [SerializeField] private GameObject _rewardContent;
        [SerializeField] private Image _rewardBackground;

        [Dependency] public GameStateProvider GameStateProvider { get; set; }
        [Dependency] public ItemViewer ItemViewer { get; set; }
        [Dependency] public UiController UiController { get; set; }
        [Dependency] public PrefabProviderProxy PrefabProviderProxy { get; set; }

        public Func<bool> CanShowFullScreenImage = () => true;

        public int StartIndex
        {
            set { SlotStartIndex = value; }
        }

        public PageSettings Settings { get; private set; }

        public bool IsRewardPage
        {
            get { return Settings != null && Settings.IsRewardPage; }
        }

        public IEnumerable<AlbumImage> AlbumImages
        {
            get { return Images; }
        }

        public void Init(PageSettings settings)
        {
            Settings = settings;
            _pageContent.SetActive(!settings.IsRewardPage);
            _rewardContent.SetActive(settings.IsRewardPage);

            if (settings.IsRewardPage)
            {
                ClearImages();
                _rewardBackground.sprite = settings.RewardBackground;
                if (!string.IsNullOrEmpty(settings.RewardId))
                {
                    GetComponent<RewardItemView>().Init(settings.RewardId);
                }
                return;
            }

            InstantiateImages(settings.Page);
            foreach (var image in Images)
            {
                if (!string.IsNullOrEmpty(image.CollectibleImage.RewardItem))
                {
                    var freeSlot = image.AlbumSlots.OfType<AlbumSlot>().LastOrDefault(s => !s.Pasted);
                    if (freeSlot != null)
                    {
                        freeSlot.SetRewardIcon(ItemViewer.GetItemIcon(ItemViewer.GetItem(image.CollectibleImage.RewardItem)));
                    }
                }

                foreach (var slot in image.AlbumSlots.OfType<AlbumSlot>())
                {
                    slot.GetComponent<Button>().onClick.AddListener(() => OnSlotClick(image, slot));
                }
            }
        }

        private void OnSlotClick(AlbumImage image, AlbumSlot slot)
        {
            if (!slot.Pasted)
            {
                slot.RevealNumber();
                return;
            }

            if (!GameStateProvider.GameState.AlbumParams.IsImageComplete(image.CollectibleImage) || !CanShowFullScreenImage())
            {
                return;
            }

            var view = UiController.ShowWindow<FullScreenImageView>(PrefabProviderProxy.PrefabProvider.FullScreenAlbumImageWindow,
                new ShowParams {HidePreviousWindows = false, ChangeStateToEmpty = false});
            view.Init(image.CollectibleImage, StandardSlotSize);
        }
    }
}
