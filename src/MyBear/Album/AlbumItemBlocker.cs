/*
 * Decides whether a reward item is still locked behind album progress and shows the window that
 * explains how to unlock it. The constructor flattens the album config once into ordered lists of
 * blocks with rewards, all pages, images with rewards, and all slots. Later lookups compare
 * positions in these lists with completion checks from the saved album state. A block reward is
 * unlocked by completing its block. An image reward is unlocked by completing its image, and the
 * image can only be worked on once the previous reward block is complete.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MyBear.Config.Album;
using MyBear.GameState;
using MyBear.Ui;
using MyBear.UI;
using MyBear.UI.View.Album;
using UnityDI;
using MyBear.Game;
using UnityEngine;
using MyBear.UI.View;
using MyBear.Ads;

namespace MyBear.Album
{
    public class AlbumItemBlocker : DependencyObject
    {
        private readonly List<Block> _rewardBlocks;
        private readonly List<Page> _albumPages;
        private readonly List<CollectibleImage> _rewardImages;
        private readonly List<Slot> _albumSlots;

        public AlbumItemBlocker()
        {
            _rewardBlocks = new List<Block>();
            _albumPages = new List<Page>();
            _rewardImages = new List<CollectibleImage>();
            _albumSlots = new List<Slot>();

            // Config order is kept in every list, so an IndexOf result here is a global position
            // in the album. This relies on ConfigProviderProxy already being resolved when the
            // object is constructed.
            foreach (var block in ConfigProviderProxy.ConfigProvider.AlbumConfig.Blocks)
            {
                if (!string.IsNullOrEmpty(block.RewardItem))
                {
                    _rewardBlocks.Add(block);
                }

                foreach (var page in block.Pages)
                {
                    _albumPages.Add(page);
                    foreach (var image in page.Images)
                    {
                        if (!string.IsNullOrEmpty(image.RewardItem))
                        {
                            _rewardImages.Add(image);
                        }

                        foreach (var slot in image.Slots)
                        {
                            _albumSlots.Add(slot);
                        }
                    }
                }
            }
        }
        
        [Dependency]
        public ConfigProviderProxy ConfigProviderProxy { get; set; }

        [Dependency]
        public GameStateProvider GameStateProvider { get; set; }

        [Dependency]
        public PrefabProviderProxy PrefabProviderProxy { get; set; }

        [Dependency]
        public UiController UiController { get; set; }

        [Dependency]
        public EnvironmentStateController EnvironmentStateController { get; set; }

        public bool IsItemBlockedInAlbum(string id)
        {
            // Block rewards are checked before image rewards, so an id used as both follows the
            // block rule. An id that is no reward at all is never blocked.
            var rewardBlock = _rewardBlocks.FirstOrDefault(b => b.RewardItem == id);
            if (rewardBlock != null)
            {
                return !GameStateProvider.GameState.AlbumParams.IsBlockComplete(rewardBlock);
            }

            var rewardImage = _rewardImages.FirstOrDefault(i => i.RewardItem == id);
            if (rewardImage != null)
            {
                return !GameStateProvider.GameState.AlbumParams.IsImageComplete(rewardImage);
            }
            
            return false;
        }

        public void ShowAlbumBlockWindow(string id, Action onOpenAlbum)
        {
            var rewardBlock = _rewardBlocks.FirstOrDefault(b => b.RewardItem == id);
            if (rewardBlock != null)
            {
                // This turns the block's zero-based page positions into a one-based range. For
                // example, a block of 3 pages whose first page has global index 4 gives last = 4 +
                // 3 = 7, then first = 5, and the text reads "5-7".
                var firstPageIndex = _albumPages.IndexOf(rewardBlock.Pages.First());
                var lastPageIndex = firstPageIndex + rewardBlock.Pages.Count;
                firstPageIndex += 1;
                var prefab = PrefabProviderProxy.PrefabProvider.AlbumBlockPages.GetComponent<AlbumBlockPagesView>();
                var view = UiController.ShowWindow(prefab, new ShowParams { ChangeStateToEmpty = false, HidePreviousWindows = false});
                view.Text.text = firstPageIndex + "-" + lastPageIndex;
                return;
            }

            var rewardImage = _rewardImages.FirstOrDefault(i => i.RewardItem == id);
            if (rewardImage != null)
            {
                var rewardPage = _albumPages.First(p => p.Images.Contains(rewardImage));
                // The page must belong to a block that has a reward item; otherwise First throws
                // InvalidOperationException.
                var rewardImageBlock = _rewardBlocks.First(b => b.Pages.Contains(rewardPage));
                var rewardBlockPosition = _rewardBlocks.IndexOf(rewardImageBlock);

                // The first reward block is always open. Any later one opens only when the reward
                // block before it in config order is complete.
                var isRewardBlockAvailable = rewardBlockPosition == 0 || GameStateProvider.GameState.AlbumParams.IsBlockComplete(_rewardBlocks[rewardBlockPosition - 1]);
                var viewPrefab = PrefabProviderProxy.PrefabProvider.AlbumBlockSlots;
                var viewSlots = UiController.ShowWindow<AlbumImageBlocksRewardView>(viewPrefab, new ShowParams { ChangeStateToEmpty = false, HidePreviousWindows = false});
                // This is the global index of the image's first slot among all album slots, and it
                // is passed to the view as the reward position.
                var rewardIndex = _albumSlots.IndexOf(rewardImage.Slots.First());
                if (isRewardBlockAvailable)
                {
                    // The open-album action is given only when the block is available. Otherwise
                    // null is passed, and the view gets no way to jump into the album.
                    viewSlots.Init(rewardImage, rewardIndex, () =>
                    {
                        onOpenAlbum();
                        OpenAlbum(viewSlots.GetComponent<Window>(), _albumPages.IndexOf(rewardPage));
                    });
                }
                else
                {
                    viewSlots.Init(rewardImage, rewardIndex, null);
                }
                return;
            }
            
            Debug.LogErrorFormat("There is no reward for item with id {0}.", id);
        }

        private void OpenAlbum(Window blockWindow, int page)
        {
            // The block window is hidden and the scene is switched to Playroom before the album
            // opens, so the album shows over the playroom at the requested page.
            blockWindow.Hide();
            EnvironmentStateController.ChangeState(Enums.EnviromentEnum.Playroom);
            var view = UiController.ShowWindow<AlbumView>(PrefabProviderProxy.PrefabProvider.AlbumView);
            view.SetStartPage(page);
        }
    }
}
