/*
 * Shows a single sticker as a turning card and hides the Window on this object once the card is
 * hidden. For Uncommon and Rare stickers, turning the card activates the matching label and fades
 * its alpha in from zero. Common stickers return early with no label handler, and any other rarity
 * throws after the card has already been created.
 */
using System;
using DG.Tweening;
using DRARITEC.Unity.Extensions;
using MyBear.Config.Album;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.UI;

namespace MyBear.UI.View.Album
{
    public class GetStickerView : SceneObject
    {
        [Dependency] public PrefabProviderProxy PrefabProviderProxy { get; set; }
        [Dependency] public ConfigProviderProxy ConfigProviderProxy { get; set; }

        [SerializeField] private Transform _root;
        [SerializeField] private Text _textRare;
        [SerializeField] private Text _textUncommon;

        public void Init(string stickerId)
        {
            _textRare.gameObject.SetActive(false);
            _textUncommon.gameObject.SetActive(false);
            var stickerTurner = Instantiate(PrefabProviderProxy.PrefabProvider.TurningSticker, _root).GetComponent<TurningSticker>();
            stickerTurner.SetOptions(stickerId);
            // The hide handler is attached before the rarity switch, so the window also closes for
            // Common stickers.
            stickerTurner.OnStickerHidden += GetComponent<Window>().Hide;
            var rarity = ConfigProviderProxy.ConfigProvider.AlbumConfig.GetSlot(stickerId).Rarity;
            Text rarityText;
            switch (rarity)
            {
                case Rarity.Common:
                    return;
                case Rarity.Uncommon:
                    rarityText = _textUncommon;
                    break;
                case Rarity.Rare:
                    rarityText = _textRare;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            // rarityText is assigned on every path that reaches here, so the lambda always has a
            // label to show.
            stickerTurner.OnStickerTurn += () =>
            {
                rarityText.gameObject.SetActive(true);
                rarityText.color = rarityText.color.SetAlpha(0);
                var duration = ConfigProviderProxy.ConfigProvider.AlbumConfig.RarityTextFadeInDuration;
                DOTween.ToAlpha(() => rarityText.color, color => rarityText.color = color, 1, duration);
            };
        }
    }
}
