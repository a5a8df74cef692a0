/*
 * Full-screen window that shows one collectible image built from its slots, animating it in and
 * fading it out. Init sizes the image from the number of distinct slot columns and rows. It then
 * fades the background back to its starting alpha and each sticker to opaque, and tweens the size
 * to fit the canvas, keeping all these tweens in _tweeners. Clicking the background or any slot
 * calls Hide. Hide kills the running intro tweens, fades the stickers and the background to
 * transparent, and closes through the base Hide when the first fade finishes.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using DRARITEC.Unity.Extensions;
using MyBear.Config.Album;
using MyBear.Ui;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.UI;
namespace MyBear.UI.View.Album
{
    public class FullScreenImageView : Window
    {
        [SerializeField] private RectTransform _root;
        [SerializeField] private AlbumImage _albumImage;
        [SerializeField] private Image _background;

        /// <summary>
        /// Guards Hide so that repeated clicks start only one fade-out.
        /// </summary>
        private bool _hiding;

        [Dependency] public UiController UiController { get; set; }
        [Dependency] public ConfigProviderProxy ConfigProviderProxy { get; set; }

        private AlbumConfig AlbumConfig { get { return ConfigProviderProxy.ConfigProvider.AlbumConfig; } }

        /// <summary>
        /// Holds the intro tweens so Hide can stop them; the fade-out tweens are not stored here.
        /// </summary>
        private List<Tweener> _tweeners = new List<Tweener>();

        public void Init(CollectibleImage collectibleImage, Vector2 standardSlotSize)
        {
            var imageRectTransform = _albumImage.GetComponent<RectTransform>();
            imageRectTransform.anchoredPosition = Vector2.zero;

            // The per-slot size is the standard slot size scaled by the image and config factors;
            // for images that are not vertical, width and height are swapped.
            var slotSize = standardSlotSize * collectibleImage.Scale * AlbumConfig.FullScreenImageScale;
            if (!collectibleImage.Vertical)
                slotSize = new Vector2(slotSize.y, slotSize.x);

            // Distinct x and y values count the columns and rows. For example, slots at (0,0),
            // (1,0), (0,1) and (1,1) give 2 by 2, so the image is twice the slot size each way.
            var coordinatesX = new List<int>();
            var coordinatesY = new List<int>();
            collectibleImage.Slots.ForEach(slot =>
            {
                if (!coordinatesX.Contains(slot.x))
                    coordinatesX.Add(slot.x);
                if (!coordinatesY.Contains(slot.y))
                    coordinatesY.Add(slot.y);
            });
            var imageSize = new Vector2(slotSize.x * coordinatesX.Count, slotSize.y * coordinatesY.Count);
            imageRectTransform.sizeDelta = imageSize;

            _albumImage.Init(collectibleImage);

            // The current alpha is read before zeroing so the fade-in returns the background to
            // it.
            var backgroundColorAlpha = _background.color.a;
            _background.color = _background.color.SetAlpha(0);
            // Показываем фоновую картинку
            var bgAlphaTweener = DOTween.ToAlpha(() => _background.color, color => _background.color = color, backgroundColorAlpha, AlbumConfig.FullScreenFaderFadeInTime);
            _tweeners.Add(bgAlphaTweener);

            // Показываем картинку из слотов
            for (var i = 0; i < _albumImage.AlbumSlots.Count; i++)
            {
                var image = (_albumImage.AlbumSlots[i] as AlbumSlot).StickerImage;
                // Скрываем картинку слота
                image.color = image.color.SetAlpha(0);

                // Проявляем
                var imageAlphaTween = DOTween.ToAlpha(() => image.color, color => image.color = color, 1, AlbumConfig.FullScreenImageFadeInTime);
                _tweeners.Add(imageAlphaTween);
            }

            // Подгоняем размер книги под размер экрана
            var relativeSize = imageSize.y / imageSize.x;
            var canvasSize = UiController.CanvasSize;
            // Fits the image inside the canvas while keeping its aspect; if scaling to canvas
            // width overflows the height, the height limits it instead. For example, a 200x400
            // image (ratio 2) on a 1000x1500 canvas gives 750x1500.
            var newSize = canvasSize.x * relativeSize > canvasSize.y ?
                new Vector2(canvasSize.y / relativeSize, canvasSize.y) :
                new Vector2(canvasSize.x, canvasSize.x * relativeSize);
            var scalingTween = DOTween.To(() => imageRectTransform.sizeDelta, sizeDelta => imageRectTransform.sizeDelta = sizeDelta, newSize, AlbumConfig.FullScreenImageScalingTime);
            _tweeners.Add(scalingTween);

            // Позволяем закрывать окно
            _background.GetComponent<Button>().onClick.AddListener(Hide);
            foreach (var slot in _albumImage.AlbumSlots)
                slot.GetComponent<Button>().onClick.AddListener(Hide);
        }

        public override void Hide()
        {
            if (_hiding)
                return;
            _hiding = true;

            // Only tweens still playing are killed; the list is cleared either way.
            foreach (var tweener in _tweeners)
                if (tweener.IsPlaying())
                    tweener.Kill();
            _tweeners.Clear();
            // Stickers come first and the background last, so with no slots the background's fade
            // is the one that closes the window.
            List<Image> images = _albumImage.AlbumSlots.Select(slot => (slot as AlbumSlot).StickerImage).ToList();
            images.Add(_background);
            var duration = AlbumConfig.FullScreenFadeOutTime;
            for (var i = 0; i < images.Count; i++)
            {
                var image = images[i];
                var fadeTween = DOTween.ToAlpha(() => image.color, color => image.color = color, 0, duration);
                // All fades share one duration, and only the first tween gets the callback, so
                // base.Hide runs once.
                if (i == 0)
                    fadeTween.OnComplete(base.Hide);
            }
        }
    }
}
