/*
 * Runs the sticker-pack opening screen. Tapping the pack spends one pack, plays the open animation
 * and lays out the drawn stickers as turning cards, one per root in reverse order. Only the front
 * card's button is enabled. Turning a card shows a rarity or duplicate label, and hiding it clears
 * the labels and adds the duplicate reward to the animated soft view. Each hidden card is
 * destroyed and the next one is enabled. When the last card is gone, the pack is shown again if
 * packs remain; otherwise the Window is hidden and OnAutomaticClose is raised.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRARITEC.Audio;
using DRARITEC.Unity.Extensions;
using DG.Tweening;
using MyBear.Album;
using MyBear.Character.Actions;
using MyBear.Config.Album;
using MyBear.Enums;
using MyBear.GameState;
using MyBear.UI.View.Currency;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.UI;

namespace MyBear.UI.View.Album
{
    public class GetStickerPackView : SceneObject, ISoundPlayer
    {
        [Dependency] public PrefabProviderProxy PrefabProviderProxy { get; set; }
        [Dependency] public AlbumStickerRandomizer AlbumStickerRandomizer { get; set; }
        [Dependency] public ConfigProviderProxy ConfigProviderProxy { get; set; }
        [Dependency] public GameStateProvider GameStateProvider { get; set; }
        [Dependency] public ActionsHandler ActionsHandler { get; set; }

        /// <summary>
        /// Raised only when the last card is hidden and no packs remain. It is a plain field with
        /// no default, so it must be assigned before then.
        /// </summary>
        public Action OnAutomaticClose;

        private AlbumParams AlbumParams { get { return GameStateProvider.GameState.AlbumParams; } }

        [SerializeField] private Transform[] _roots;
        [SerializeField] private Button _buttonPack;
        [SerializeField] private Text _textStickersCount;
        [SerializeField] private Animator _animator;
        [SerializeField] private Text _textRare;
        [SerializeField] private Text _textUncommon;
        [SerializeField] private Text _textDublicate;

        /// <summary>
        /// Read from config only for the X count label; the number of cards comes from the
        /// randomizer result.
        /// </summary>
        private int _stickersInPackCount;

        private const string TriggerOpen = "Open";
        private const string TriggerShowPack = "Reopen";

        private AnimatedSoftView _animatedSoftView;
        /// <summary>
        /// Cards of the current pack in creation order; the first entry is the card whose button
        /// gets enabled next.
        /// </summary>
        private readonly List<TurningSticker> _stickers = new List<TurningSticker>();

        private void Start()
        {
            _stickersInPackCount = ConfigProviderProxy.ConfigProvider.AlbumConfig.StickersInPackCount;
            _textStickersCount.text = string.Format("X{0}", _stickersInPackCount);

            _textRare.gameObject.SetActive(false);
            _textUncommon.gameObject.SetActive(false);
            _textDublicate.gameObject.SetActive(false);

            // Created once in Start, so every duplicate reward adds to this one view.
            _animatedSoftView = Instantiate(PrefabProviderProxy.PrefabProvider.AnimatedSoftView, transform);

            SetPackClick(true);
        }

        /// <summary>
        /// Passing true adds a listener without removing any first, so calls must alternate to
        /// avoid a second handler.
        /// </summary>
        private void SetPackClick(bool active)
        {
            if (active)
                _buttonPack.onClick.AddListener(OnButtonPackClick);
            else _buttonPack.onClick.RemoveAllListeners();
        }

        private void OnButtonPackClick()
        {
            SetPackClick(false);
            PlaySound(Sound.SFX0063_Booster);
            // The pack is spent before the draw, so the StickerPackCount checked after the last
            // card already reflects it.
            AlbumParams.DecrementStickerPacks();
            ActionsHandler.Subject.OnNext(ActionEnum.StickersUnpack);
            _animator.SetTrigger(TriggerOpen);
            var stickers = AlbumStickerRandomizer.GetStickersFromStickerPack();
            for (var i = 0; i < stickers.Length; i++)
            {
                var sticker = stickers[i];
                // Cards go to the roots in reverse, so the first drawn sticker lands in the last
                // root; _roots needs at least as many entries as there are stickers.
                var turningSticker = Instantiate(PrefabProviderProxy.PrefabProvider.TurningSticker,
                    _roots[stickers.Length - i - 1]).GetComponent<TurningSticker>();
                var rarity = sticker.Slot.Rarity;
                turningSticker.SetOptions(sticker);
                // Duplicates show the duplicate label; originals show their rarity label, or none
                // for Common, where GetRarityText returns null.
                var descriptionText = sticker.Original ? GetRarityText(rarity) : _textDublicate;
                turningSticker.OnStickerTurn += () => OnTurningStickerTurn(descriptionText);
                turningSticker.OnStickerHide += () =>
                {
                    OnTurningStickerHide();
                    // The duplicate reward is added when the card starts hiding, not after it is
                    // destroyed.
                    if (!sticker.Original) AddSoft(sticker.DublicateReward);
                };
                turningSticker.OnStickerHidden += () => OnTurningStickerHidden(turningSticker);
                _stickers.Add(turningSticker);
                // Only the first card is tappable; OnTurningStickerHidden enables the rest one at
                // a time.
                turningSticker.GetComponent<Button>().enabled = i == 0;
            }
        }


        private void OnTurningStickerHidden(TurningSticker turningSticker)
        {
            _stickers.Remove(turningSticker);
            Destroy(turningSticker.gameObject);
            // Enables the next card, or once the pack is used up, either re-shows the pack or
            // closes the window.
            if (_stickers.Count > 0)
                _stickers.First().GetComponent<Button>().enabled = true;
            else
            {
                if (AlbumParams.StickerPackCount > 0)
                {
                    _animator.SetTrigger(TriggerShowPack);
                    SetPackClick(true);
                }
                else
                {
                    GetComponent<Window>().Hide();
                    OnAutomaticClose();
                }
            }
        }

        private void OnTurningStickerTurn(Text textDescription)
        {
            // Common originals pass null, so no label appears for them.
            if (textDescription == null)
                return;
            // Alpha is zeroed before activation, so the label fades in from transparent over
            // RarityTextFadeInDuration.
            textDescription.color = textDescription.color.SetAlpha(0);
            var duration = ConfigProviderProxy.ConfigProvider.AlbumConfig.RarityTextFadeInDuration;
            DOTween.ToAlpha(() => textDescription.color, color => textDescription.color = color, 1, duration);
            textDescription.gameObject.SetActive(true);
        }

        private void AddSoft(int added)
        {
            _animatedSoftView.AddValue(added);
        }

        private void OnTurningStickerHide()
        {
            _textRare.gameObject.SetActive(false);
            _textUncommon.gameObject.SetActive(false);
            _textDublicate.gameObject.SetActive(false);
        }

        private Text GetRarityText(Rarity rarity)
        {
            switch (rarity)
            {
                case Rarity.Common:
                    return null;
                case Rarity.Uncommon:
                    return _textUncommon;
                case Rarity.Rare:
                    return _textRare;
                default:
                    // Any rarity other than Common, Uncommon and Rare throws here, inside the pack
                    // click handler.
                    throw new ArgumentOutOfRangeException("rarity");
            }
        }

        public void PlaySound(Sound sound)
        {
            sound.Play();
        }
    }
}
