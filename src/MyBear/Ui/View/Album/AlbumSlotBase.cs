/*
 * Base for album slots: Init stores the slot config and, if the saved album state already holds
 * that sticker, calls the subclass's SetPasted so the slot opens pasted.
 */
using MyBear.Album;
using MyBear.Config.Album;
using MyBear.GameState;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace MyBear.UI.View.Album
{
    public abstract class AlbumSlotBase : SceneObject
    {
        [Dependency] public GameStateProvider GameStateProvider { get; set; }

        [HideInInspector] public int Index;

        public Slot Slot { get; private set; }
        
        public virtual void Init(Slot slot)
        {
            Slot = slot;
            CheckIfPasted();
        }

        private void CheckIfPasted()
        {
            var albumParams = GameStateProvider.GameState.AlbumParams;

            // A slot without an id is logged by its 1-based number and left unpasted.
            if (string.IsNullOrEmpty(Slot.Id))
            {
                Debug.LogErrorFormat("Slot {0} does not have id", Index + 1);
                return;
            }

            if (albumParams.HasStickerAlbum(Slot.Id))
                SetPasted();
        }

        protected abstract void SetPasted();
    }
}
