/*
 * Shows album indicators driven by the album params in game state: a floating sticker cue when
 * something new has arrived, plus either a rotating pack or a rotating sticker prefab under its
 * root. Start runs the full check once, OnEnable repeats only the new-sticker cue, and other code
 * can call CheckStickers to refresh. Packs take precedence over hand stickers, so at most one
 * rotating indicator is spawned by these methods.
 */
using UniRx;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;


using MyBear.GameState;
using MyBear.Album;
using MyBear.UI;


namespace MyBear.Environment
{
    public class Album : SceneObject {

        [SerializeField] private Transform _rootPack;
        [SerializeField] private Transform _rootSticker;
        [SerializeField] private GameObject _floatingSticker;

        private GameObject _rotatingPack;
        private GameObject _rotatingSticker;

        [Dependency]
        public GameStateProvider GameStateProvider { get; set; }

        [Dependency]
        public PrefabProviderProxy PrefabProviderProxy { get; set; }

        AlbumParams AlbumParams
        {
            get { return GameStateProvider.GameState.AlbumParams; }
        }

        private void Start() {
            CheckStickers();
        }

        public void CheckStickers() {
            // activeSelf looks only at this object's own flag, so an inactive parent does not
            // block the checks.
            if ( !this.gameObject.activeSelf ) return;
            
            CheckNewStickers();
            CheckStickerPacks();
        }

        private void CheckNewStickers() {
            // && binds tighter than ||, so the cue needs HasNew plus at least one sticker or pack;
            // HasNew with 0 stickers and 0 packs returns and leaves the flag set.
            if ( !AlbumParams.HasNew ||
                 AlbumParams.StickerHandCount == 0 && AlbumParams.StickerPackCount == 0 ) return;

            ShowFloatingSticker();
            // Cleared only after the cue is shown, so it plays once for each new batch.
            AlbumParams.HasNew = false;
        }

        private void ShowFloatingSticker() {
            // Deactivating now and reactivating one frame later makes the object go through enable
            // again, even if it was already active.
            _floatingSticker.SetActive(false);
            Observable.ReturnUnit().DelayFrameSubscription(1).DoOnSubscribe(() => _floatingSticker.SetActive(true))
                .Subscribe();
        }

        private void CheckStickerPacks() {
            // Any pack wins: the pack indicator is shown and hand stickers are not checked.
            if ( AlbumParams.StickerPackCount > 0 ) {
                SetRotatingPack(true);
            } else {
                SetRotatingPack(false);
                CheckHandStickers();
            }
        }

        private void OnEnable() {
            // Only the cue is rechecked here; the pack and sticker indicators change only through
            // CheckStickers.
            CheckNewStickers();
        }

        private void SetRotatingPack(bool active) {
            if ( active ) {
                // Prevents a second pack from being spawned on repeated checks.
                if ( _rotatingPack != null ) return;
                
                // The pack replaces the rotating sticker so the two indicators never show
                // together.
                if ( _rotatingSticker != null ) {
                    Destroy(_rotatingSticker);
                }
                _rotatingPack = Instantiate( PrefabProviderProxy.PrefabProvider.RotatingPack, _rootPack );
            } else {
                
                if ( _rotatingPack != null ) {
                    Destroy(_rotatingPack);
                }
            }
        }

        private void CheckHandStickers() {
            SetRotatingSticker( AlbumParams.StickerHandCount > 0 );
        }

        private void SetRotatingSticker(bool active) {
            if ( active ) {
                if ( _rotatingSticker != null ) return;
                
                _rotatingSticker = Instantiate( PrefabProviderProxy.PrefabProvider.RotatingSticker, _rootSticker );
            } else {
               
                if ( _rotatingSticker != null ) {
                    Destroy(_rotatingSticker);
                }
            }
        }
    }
    
}
