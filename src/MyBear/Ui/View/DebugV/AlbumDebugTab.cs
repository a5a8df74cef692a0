/*
 * Provides a debug button that puts every sticker slot from the album config into the album.
 * Stickers in hand are moved, missing ones are added as new and then moved, and ones already in
 * the album are left alone. A note then asks the user to reopen the album for the change to show.
 */
namespace MyBear.UI.View.DebugV
{
    using MyBear.Album;
    using UnityDI;
    using UnityDI.SceneObjectBinding;
    using UnityEngine;
    using UnityEngine.UI;
    using GameState;

    public class AlbumDebugTab : SceneObject
    {
        [SerializeField]
        private Button _buttonGetAll;

        [SerializeField]
        private Text _textMessage;

        #region DependencyInjection
        [Dependency]
        public GameStateProvider GameStateProvider { get; set; }
        [Dependency]
        public ConfigProviderProxy ConfigProviderProxy { get; set; }
        #endregion

        private void Start()
        {
            _buttonGetAll.onClick.AddListener(OnClickGetAll);
            _textMessage.text = string.Empty;
        }

        private void OnClickGetAll()
        {
            var slots = this.ConfigProviderProxy.AlbumConfig.GetSlots();
            AlbumParams albumParams = GameStateProvider.GameState.AlbumParams;
            foreach (var slot in slots)
            {
                var stickerId = slot.Id;
                // A sticker in hand is only moved; a sticker is created first only when it is
                // neither in hand nor in the album.
                if (albumParams.HasStickerHand(stickerId))
                {
                    albumParams.MoveStickerToAlbum(stickerId);
                }
                else if (!albumParams.HasStickerAlbum(stickerId))
                {
                    albumParams.AddNewSticker(stickerId);
                    albumParams.MoveStickerToAlbum(stickerId);
                }
            }

            _textMessage.text = "Если альбом включен, то выйдите из альбома и зайдите снова.";
        }
    }
}
