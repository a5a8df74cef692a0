/*
 * Shows one sticker card face down and reveals it on tap. The first tap plays the turn animation
 * for the slot's orientation and enables its rarity effect; once the animator reaches the turned
 * state, a second tap hides the card. An original sticker then slides off past the right edge of
 * the canvas, while a duplicate plays the double animation showing its reward. The three events
 * let the owner react to the turn, the start of hiding and the end of hiding. One of the
 * SetOptions overloads must run before the first tap, because Turn reads the slot it stores.
 */
using System;
using DG.Tweening;
using DRARITEC.Animation;
using DRARITEC.Audio;
using MyBear.Config.Album;
using UnityEngine;
using UnityDI.SceneObjectBinding;
using UnityEngine.UI;

namespace MyBear.UI.View.Album
{
    internal class TurningSticker : SceneObject, ISoundPlayer
    {
        [SerializeField]
        private RectTransform _stickerObj;
        [SerializeField]
        private GameObject _stickerBack;
        [SerializeField]
        private GameObject _stickerFrontVertical;
        [SerializeField]
        private GameObject _stickerFrontHorizontal;
        [SerializeField]
        private Button _button;
        [SerializeField]
        private BaseAnimationController _animationController;
        [SerializeField]
        private GameObject _fxRare;
        [SerializeField]
        private GameObject _fxUncommon;
        [SerializeField]
        private Text _textReward;


        /// <summary>
        /// Start with empty handlers, so they can be raised even when nobody has subscribed.
        /// </summary>
        public event Action OnStickerTurn = () => {};
        public event Action OnStickerHide = () => {};
        public event Action OnStickerHidden = () => {};

        private GameObject _stickerFront;
        private bool _vertical;
        /// <summary>
        /// Trigger and state names must match the Animator controller; state names are joined with
        /// Layer into full paths such as "Base Layer.Hidden".
        /// </summary>
        private const string TriggerVertical = "Vertical";
        private const string TriggerHorizontal = "Horisontal";
        private const string TriggerDublicate = "Double";
        private const string Layer = "Base Layer";
        private const string FinishStateVertical = "Card_PortraitTurned";
        private const string FinishStateHorizontal = "Card_LandscapeTurned";
        private const string FinishStateDouble = "Hidden";

        /// <summary>
        /// True for a sticker given by id or marked Original in a pack result; it decides which
        /// path Hide takes.
        /// </summary>
        private bool _original;
        /// <summary>
        /// Duplicate reward, set only by the pack-result overload and shown only on the duplicate
        /// path.
        /// </summary>
        private int _reward;
        private Slot _slot;

        [UnityDI.Dependency]
        public Spawner.ObjectSpawner ObjectSpawner { get; set; }
        
        [UnityDI.Dependency]
        public ConfigProviderProxy ConfigProviderProxy { get; set; }

        [UnityDI.Dependency]
        public Ui.UiController UiController { get; set; }

        public Button Button { get { return _button; } }

        private void Start()
        {
            _stickerBack.SetActive(true);
            _stickerFrontVertical.SetActive(false);
            _stickerFrontHorizontal.SetActive(false);
            _button.onClick.AddListener(Turn);
            _fxRare.SetActive(false);
            _fxUncommon.SetActive(false);
        }

        /// <summary>
        /// The slot is looked up in AlbumConfig by id and always treated as original, so this
        /// sticker never takes the duplicate path.
        /// </summary>
        public void SetOptions(string id)
        {
            _slot = ConfigProviderProxy.ConfigProvider.AlbumConfig.GetSlot(id);
            _original = true;
            SetOptions();
        }

        public void SetOptions(StickerFromPackResult sticker)
        {
            _slot = sticker.Slot;
            _original = sticker.Original;
            _reward = sticker.DublicateReward;
            SetOptions();
        }

        public void Turn()
        {
            PlaySound(Sound.SFX0064_CardOpen);
            // Listeners are removed so further taps do nothing until the turned state is entered
            // and Hide is attached.
            _button.onClick.RemoveAllListeners();
            OnStickerTurn();
            var trigger = _vertical ? TriggerVertical : TriggerHorizontal;
            _animationController.Handler[trigger] = true;
            var state = _vertical ? FinishStateVertical : FinishStateHorizontal;
            // Hide is attached only when the animator enters the turned state for this
            // orientation, so a tap during the animation is ignored.
            _animationController.Handler.AddEnterHandler(Layer + "." + state, () => _button.onClick.AddListener(Hide));
            // Common shows no effect; uncommon and rare each enable their own effect object.
            switch (_slot.Rarity)
            {
                case Rarity.Common:
                    break;
                case Rarity.Uncommon:
                    _fxUncommon.SetActive(true);
                    break;
                case Rarity.Rare:
                    _fxRare.SetActive(true);
                    break;
            }
        }

        private void Hide()
        {
            _button.onClick.RemoveAllListeners();
            OnStickerHide();
            if (_original)
            {
                HideOriginal();
            }
            else
            {
                HideDublicate();
            }
        }

        private void HideOriginal()
        {
            // The Animator is disabled so it no longer drives the card while the position tween
            // moves it.
            _animationController.GetComponent<Animator>().enabled = false;
            var canvasSize = UiController.CanvasSize;
            // The target is half a canvas width past the right edge, at mid height; for example, a
            // 1080×1920 canvas gives (1620, 960).
            var position = new Vector3(canvasSize.x*1.5f, canvasSize.y*0.5f);
            DOTween.To(() => _stickerObj.transform.position, v => _stickerObj.transform.position = v,
                position, ConfigProviderProxy.ConfigProvider.AlbumConfig.TurningStickerHidingTime).OnComplete(() => OnStickerHidden());
        }

        private void HideDublicate()
        {
            PlaySound(Sound.SFX0052_Fireworks);
            // "N0" formats with group separators and no decimals; for example, 1500 becomes
            // "1,500" under an English culture.
            _textReward.text = _reward.ToString("N0");
            _animationController.Handler[TriggerDublicate] = true;
            // Here OnStickerHidden fires when the animator enters the Hidden state, not after a
            // tween.
            _animationController.Handler.AddEnterHandler(Layer + "." + FinishStateDouble, OnStickerHidden);
        }

        private void SetOptions()
        {
            _vertical = _slot.Vertical;
            _stickerFront = _vertical ? _stickerFrontVertical : _stickerFrontHorizontal;
            // Only the front that matches the slot's orientation gets the sprite from
            // ObjectSpawner.
            _stickerFront.GetComponent<Image>().sprite = ObjectSpawner.GetStickerSprite(_slot.Id);
        }

        public void PlaySound(Sound sound)
        {
            sound.Play();
        }
    }
}
