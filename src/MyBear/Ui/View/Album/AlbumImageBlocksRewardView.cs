/*
 * The window telling that an item is won by completing an album image: the image with its slots
 * numbered from the image's first slot, and a button that opens the album at the image's page.
 * Without that action (the image's block is not open yet) the button is hidden.
 */
using System;
using MyBear.Config.Album;
using UnityEngine;
using UnityEngine.UI;

namespace MyBear.UI.View.Album
{
    public class AlbumImageBlocksRewardView : MonoBehaviour
    {
        [SerializeField] private AlbumImage _albumImage;
        [SerializeField] private Button _buttonOpenAlbum;

        public void Init(CollectibleImage collectibleImage, int firstSlotIndex, Action onOpenAlbum)
        {
            _albumImage.StartIndex = firstSlotIndex;
            _albumImage.Init(collectibleImage);
            _buttonOpenAlbum.gameObject.SetActive(onOpenAlbum != null);
            _buttonOpenAlbum.onClick.RemoveAllListeners();
            if (onOpenAlbum != null)
            {
                _buttonOpenAlbum.onClick.AddListener(() => onOpenAlbum());
            }
        }
    }
}
