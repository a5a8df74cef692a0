/*
 * Lets the player drag a sticker from the hand onto an album page, using a small state machine:
 * Idle → InDrag → Dropped → Returning → Idle. A drag that starts from Idle tweens the sticker
 * upright to slot size, fades the frame out, and fades in its rarity background and number. On
 * drop, the owner's IsPasted callback decides whether the sticker is used up and destroyed, or
 * tweened back to the pose captured in Start. SetSlot must run before the first drag, because the
 * fades use the background it chooses.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using DRARITEC.Audio;
using DRARITEC.Generic.Extensions;
using DRARITEC.Unity.Extensions;
using MyBear.Config.Album;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityDI.SceneObjectBinding;

namespace MyBear.UI.View.Album
{
    public class HandSticker : SceneObject, IBeginDragHandler, IDragHandler, IEndDragHandler, ISoundPlayer
    {
        [SerializeField]
        private Image[] _bgImages;
        [SerializeField]
        private Text _textNumber;
        [SerializeField]
        private Image _imageFrame;

        /// <summary>
        /// Pose captured once in Start; PutBack always returns the sticker to these values.
        /// </summary>
        private Vector2 _startSize;
        private Vector3 _startPosition;
        private Quaternion _startRotation;
        private RectTransform _rectTransform;
        private Image _background;
        private Slot _slot;
        /// <summary>
        /// Gates every input handler; only Idle accepts a new drag and only InDrag accepts moves
        /// and drops.
        /// </summary>
        private HandStickerStates _state;
        /// <summary>
        /// Tweens started at drag begin; PutBack kills those still playing so they do not fight the
        /// return tweens.
        /// </summary>
        private List<Tweener> _tweenersMoving = new List<Tweener>();
        /// <summary>
        /// Background and number fade tweens; FadeNumber kills these before it starts new ones.
        /// </summary>
        private List<Tweener> _tweenersFading = new List<Tweener>();

        /// <summary>
        /// Invoked on drop without a null check, so the owner must assign it; returning true
        /// destroys this sticker.
        /// </summary>
        [HideInInspector]
        public Func<HandSticker, bool> IsPasted;
        /// <summary>
        /// Invoked without a null check at every drag start from Idle.
        /// </summary>
        [HideInInspector]
        public Action<HandSticker> OnStickerBeginDrag;
        [HideInInspector]
        public Block Block;
        [HideInInspector]
        public Page Page;
        [HideInInspector]
        public CollectibleImage CollectibleImage;
        /// <summary>
        /// Multiplied by CollectibleImage.Scale to give the size the sticker tweens to while
        /// dragged.
        /// </summary>
        [HideInInspector]
        public Vector2 StandardSlotSize;

        [UnityDI.Dependency]
        public ConfigProviderProxy ConfigProviderProxy { get; set; }

        public Slot Slot
        {
            get { return _slot; }
        }

        private void Start()
        {
            _rectTransform = transform as RectTransform;
            _startSize = _rectTransform.sizeDelta;
            _startPosition = transform.position;
            _startRotation = transform.rotation;
            foreach (Image image in _bgImages)
            {
                // All rarity backgrounds and the number start hidden; FadeNumber later shows only
                // the background chosen by SetSlot.
                image.gameObject.SetActive(false);
            }
            _textNumber.gameObject.SetActive(false);
            _state = HandStickerStates.Idle;
        }

        private void OnApplicationPause(bool pause)
        {
            // On resume, a drag cut off by the pause is ended as if dropped; EndDrag does nothing
            // unless the state is InDrag.
            if (!pause)
            {
                EndDrag();
            }
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            // Ignores a drag while the sticker is already dragged, dropped or returning, so a
            // second pointer cannot restart the tweens.
            if (_state != HandStickerStates.Idle)
            {
                return;
            }
            _state = HandStickerStates.InDrag;
            OnStickerBeginDrag(this);

            var duration = ConfigProviderProxy.ConfigProvider.AlbumConfig.StickerReturnTime;

            // Rotation, size and frame alpha tween together over StickerReturnTime; the frame is
            // disabled once it is fully transparent.
            var tweener = DOTween.To(() => transform.rotation, rot => transform.rotation = rot, Vector3.zero, duration);
            _tweenersMoving.Add(tweener);

            tweener = DOTween.To(() => _rectTransform.sizeDelta, size => _rectTransform.sizeDelta = size, StandardSlotSize * CollectibleImage.Scale, duration);
            _tweenersMoving.Add(tweener);

            tweener = DOTween.ToAlpha(() => _imageFrame.color, c => _imageFrame.color = c, 0, duration).OnComplete(() => _imageFrame.gameObject.SetActive(false));
            _tweenersMoving.Add(tweener);

            FadeNumber(true);
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (_state != HandStickerStates.InDrag)
            {
                return;
            }
            // The sticker follows the pointer position on every drag event.
            _rectTransform.position = eventData.position;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            EndDrag();
        }

        private void EndDrag()
        {
            if (_state != HandStickerStates.InDrag)
            {
                return;
            }
            // Dropped stops a second EndDrag call (pause plus pointer up) from running the drop
            // twice.
            _state = HandStickerStates.Dropped;
            if (IsPasted(this))
            {
                Destroy(gameObject);
            }
            else
            {
                PutBack();
                FadeNumber(false);
            }
        }

        public void SetSlot(Slot slot, int slotNumber)
        {
            _slot = slot;
            // The integer value of Rarity indexes _bgImages, so the array needs one background per
            // rarity, in enum order.
            _background = _bgImages[(int) slot.Rarity];
            _textNumber.text = slotNumber.ToString();
        }

        public void FadeNumber(bool fadeIn)
        {
            // Only tweens still playing are killed; finished ones are simply dropped from the list
            // by Clear.
            foreach (var fading in _tweenersFading)
            {
                if (fading.IsPlaying())
                {
                    fading.Kill();
                }
            }
            _tweenersFading.Clear();

            if (fadeIn)
            {
                // A fade-in starts from full transparency, so the number appears from nothing even
                // if a fade-out was cut off partway.
                _background.color = _background.color.SetAlpha(0);
                _textNumber.color = _textNumber.color.SetAlpha(0);
            }

            _background.gameObject.SetActive(true);
            _textNumber.gameObject.SetActive(true);

            var to = fadeIn ? 1f : 0;
            var duration = ConfigProviderProxy.ConfigProvider.AlbumConfig.HandStickerRevealNumberTime;

            var tweener = DOTween.ToAlpha(() => _background.color, color => _background.color = color, to, duration);
            _tweenersFading.Add(tweener);

            tweener = DOTween.ToAlpha(() => _textNumber.color, color => _textNumber.color = color, to, duration);
            _tweenersFading.Add(tweener);

            // On fade-out, both objects are disabled when the text tween ends; the background
            // tween has the same duration.
            if (!fadeIn)
            {
                tweener.OnComplete(() =>
                {
                    _background.gameObject.SetActive(false);
                    _textNumber.gameObject.SetActive(false);
                });
            }
        }

        private void PutBack()
        {
            // Returning keeps drags blocked until one of the completion callbacks below sets Idle.
            _state = HandStickerStates.Returning;

            foreach (var tweener in _tweenersMoving)
            {
                if (tweener.IsPlaying())
                {
                    tweener.Kill();
                }
            }
            _tweenersMoving.Clear();

            var duration = ConfigProviderProxy.ConfigProvider.AlbumConfig.StickerReturnTime;
            // Each return tween is created only when that property differs from its captured start
            // value.
            if (_rectTransform.sizeDelta != _startSize)
            {
                DOTween.To(() => _rectTransform.sizeDelta, size => _rectTransform.sizeDelta = size, _startSize, duration);
            }
            if (transform.position != _startPosition)
            {
                DOTween.To(() => transform.position, position => transform.position = position, _startPosition, duration);
            }
            if (transform.rotation != _startRotation)
            {
                // The card-in sound plays when this tween completes, which only happens if the
                // rotation had changed.
                DOTween.To(() => transform.rotation, rotation => transform.rotation = rotation,
                    _startRotation.eulerAngles, duration).OnComplete(() =>
                    {
                        PlaySound(Sound.SFX0049_CardIn);
                        _state = HandStickerStates.Idle;
                    });
            }
            _imageFrame.gameObject.SetActive(true);
            // The frame fade-in always runs, so the sticker reaches Idle even when no rotation
            // tween was started.
            DOTween.ToAlpha(() => _imageFrame.color, c => _imageFrame.color = c, 1, duration)
                .OnComplete(() => _state = HandStickerStates.Idle);
        }

        public void PlaySound(Sound sound)
        {
            sound.Play();
        }
    }
}
