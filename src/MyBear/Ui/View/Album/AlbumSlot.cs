/*
 * Displays one sticker slot in the album: a number on a rarity-colored background until the
 * sticker is pasted, then the sticker sprite and any rarity effect. Init picks the background, and
 * the base class then calls SetPasted if saved game state already holds the sticker. RevealNumber
 * fades the hidden number back in, and WaitAndHideNumber fades it out again after a delay. The
 * _revealing flag and the _waitingToHide subscription keep these two steps from overlapping.
 */
using System;
using DRARITEC.Unity.Extensions;
using DG.Tweening;
using MyBear.Spawner;
using UniRx;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace MyBear.UI.View.Album
{
    public class AlbumSlot : AlbumSlotBase
    {
        [Dependency] public ObjectSpawner ObjectSpawner { get; set; }
        [Dependency] public ConfigProviderProxy ConfigProviderProxy { get; set; }

        [SerializeField] private Image _stickerImage;
        /// <summary>
        /// One object per rarity, indexed by the integer value of the slot's Rarity; Init activates
        /// only the matching one.
        /// </summary>
        [SerializeField] private GameObject[] _numberBackGround;
        [SerializeField] private Text _textNumber;
        [SerializeField] private Transform _pastedRoot;

        [SerializeField] private GameObject _reward;
        [SerializeField] private Image _imageRewardIcon;

        [SerializeField] private GameObject _fxRare;
        [SerializeField] private GameObject _fxUncommon;
        [SerializeField] private GameObject _fxPulse;

        private GameObject _background;

        private bool _pasted;
        private bool _revealing;

        private IDisposable _waitingToHide;
        /// <summary>
        /// Reveal tweens for the background at [0] and the number text at [1], kept so OnDestroy
        /// can kill them.
        /// </summary>
        private readonly Tweener[] _revealTweens = new Tweener[2];

        public bool Pasted { get { return _pasted; } }
        public Image StickerImage { get { return _stickerImage; } }

        void OnDestroy()
        {
            // Cancels a pending hide and the reveal tweens, whose callbacks write to this slot's
            // image and text.
            if(_waitingToHide != null)
                _waitingToHide.Dispose();
            foreach (var tween in _revealTweens)
                tween.Kill();
        }

        void OnDisable()
        {
            if(_fxRare != null)
                _fxRare.SetActive(false);
            
            if(_fxUncommon != null)
                _fxUncommon.SetActive(false);

            if(_fxPulse != null)
                _fxPulse.SetActive(false);
        }

        public override void Init(Config.Album.Slot slot)
        {
            _reward.SetActive(false);

            if (_fxRare != null)
                _fxRare.SetActive(false);

            if (_fxUncommon != null)
                _fxUncommon.SetActive(false);

            if (_fxPulse != null)
                _fxPulse.SetActive(false);
            
            _stickerImage.gameObject.SetActive(false);
            for (int i = 0; i < _numberBackGround.Length; i++)
            {
                _numberBackGround[i].SetActive((int) slot.Rarity == i);
            }

            // Must be set before base.Init, since that may call SetPasted, which fades and moves
            // _background.
            _background = _numberBackGround[(int) slot.Rarity];

            _textNumber.text = (Index + 1).ToString();
            base.Init(slot);
        }

        public void SetRewardIcon(Sprite rewardIcon)
        {
            if (_pasted)
                return;

            _reward.SetActive(true);
            _imageRewardIcon.sprite = rewardIcon;
        }

        public void PulseNumber(bool active)
        {
            _fxPulse.SetActive(active);
        }

        public void Paste()
        {
            SetPasted();

            // Common stickers get no effect; uncommon and rare turn on their own effect object.
            switch (Slot.Rarity)
            {
                case Config.Album.Rarity.Common:
                    break;
                case Config.Album.Rarity.Uncommon:
                    _fxUncommon.SetActive(true);
                    break;
                case Config.Album.Rarity.Rare:
                    _fxRare.SetActive(true);
                    break;
            }
        }

        protected override void SetPasted()
        {
            _pasted = true;
            _stickerImage.gameObject.SetActive(true);
            _stickerImage.sprite = ObjectSpawner.GetStickerSprite(Slot.Id);
            var bgImage = _background.GetComponent<Image>();
            // Alpha is zeroed so a later RevealNumber fades in from fully transparent.
            bgImage.color = bgImage.color.SetAlpha(0f);
            _textNumber.color = _textNumber.color.SetAlpha(0f);
            _background.SetActive(false);
            _textNumber.gameObject.SetActive(false);

            if (_pastedRoot != null)
            {
                // With worldPositionStays false the local layout is kept, so the background and
                // number keep their offsets under the pasted root.
                _background.transform.SetParent(_pastedRoot, false);
                _textNumber.transform.SetParent(_pastedRoot, false);
            }

            _reward.SetActive(false);
        }

        public void RevealNumber()
        {
            if(_revealing)
                return;

            _revealing = true;

            if(_waitingToHide != null)
            {
                _waitingToHide.Dispose();
                _waitingToHide = null;
            }

            var bgImage = _background.GetComponent<Image>();
            // How much alpha is left to gain, e.g. 0.6 when the background is at 0.4.
            var colorChange = 1f - bgImage.color.a;

            // The background is already almost fully visible, so the fade is skipped and only the
            // hide timer restarts.
            if(colorChange <= 0.05f)
            {
                _revealing = false;
                _waitingToHide = WaitAndHideNumber().Subscribe();
                return;
            }

            // With SetSpeedBased this value is a speed in alpha per second, so the fade always
            // lasts SlotNumberRevealTime: with 0.6 remaining and a time of 0.3, the speed is 2 and
            // the fade takes 0.3 s.
            var time = colorChange / this.ConfigProviderProxy.AlbumConfig.SlotNumberRevealTime;

            _background.SetActive(true);
            _textNumber.gameObject.SetActive(true);
            _revealTweens[0] = DOTween.ToAlpha(() => bgImage.color, color => bgImage.color = color, 1f, time)
                .SetSpeedBased();
            // Only the text tween's completion ends the reveal and schedules the hide; both tweens
            // run for the same time.
            _revealTweens[1] = DOTween
                   .ToAlpha(() => _textNumber.color, color => _textNumber.color = color, 1f, time)
                   .SetSpeedBased()
                   .OnComplete(() => 
                   { 
                       _revealing = false;
                       _waitingToHide = WaitAndHideNumber().Subscribe();
                   });
        }

        /// <summary>
        /// Nothing happens until subscribed. DelaySubscription then waits SlotNumberRevealDuration
        /// seconds before both elements fade to alpha 0 over SlotNumberRevealTime. Disposing before
        /// the delay ends cancels the hide, and disposing later kills the tweens still playing.
        /// </summary>
        private IObservable<Unit> WaitAndHideNumber()
        {
            var revealTime = this.ConfigProviderProxy.ConfigProvider.AlbumConfig.SlotNumberRevealDuration;
            var duration = this.ConfigProviderProxy.AlbumConfig.SlotNumberRevealTime;
            return Observable.Create<Unit>(obs =>
            {
                var tweens = new Tweener[2];
                var bgImage = _background.GetComponent<Image>();
                tweens[0] = DOTween
                    .ToAlpha(() => bgImage.color, color => bgImage.color = color,
                        0f, duration);
                tweens[1] = DOTween
                    .ToAlpha(() => _textNumber.color, color => _textNumber.color = color,
                        0f, duration)
                    .OnComplete(() =>
                    {
                        _background.SetActive(false);
                        _textNumber.gameObject.SetActive(false);
                        obs.OnCompleted();
                    });

                return Disposable.Create(() =>
                {
                    foreach (var tween in tweens)
                    {
                        if (tween.IsPlaying())
                            tween.Kill();
                    }
                });
            }).DelaySubscription(TimeSpan.FromSeconds(revealTime));
        }
    }
}
