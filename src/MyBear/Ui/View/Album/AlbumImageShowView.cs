/*
 * The window shown when an image of the album is completed: the whole image with its stickers.
 * The reward item is shown by the RewardItemView on the same object.
 */
using MyBear.Config.Album;
using UnityEngine;

namespace MyBear.UI.View.Album
{
    public class AlbumImageShowView : MonoBehaviour
    {
        [SerializeField] private AlbumImage _albumImage;

        public void Init(CollectibleImage collectibleImage)
        {
            _albumImage.Init(collectibleImage);
        }
    }
}
