/*
 * Builds the minigame menu at Start, creating one button tile per configured minigame under a grid
 * root that grows to fit. Internal minigames launch through the fatigue check, and ShowCase
 * entries open the market. Any other kind gets a tile with no click handler. After the tiles are
 * built, it asks the ads controller to try to show an ad.
 */
using System.Collections.Generic;
using MyBear.Config.Minigames;
using MyBear.LocalizationHelpers;
using MyBear.UI;
using MyBear.Minigames;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.UI;
using Minigames;
using UnityUi.Localization;

namespace MyBear.Ui.View.Minigames
{
    public class MinigamesView : SceneObject, ILocalized
    {
        [SerializeField] private RectTransform _root;
        [SerializeField] private MinigameButtonView _prefabMinigameButton;
        [SerializeField] private ScrollRect _scrollRect;

        private readonly List<MinigameButtonView> _buttons = new List<MinigameButtonView>();

        [Dependency]
        public ConfigProviderProxy ConfigProviderProxy { get; set; }

        [Dependency]
        public MinigameLauncher MinigameLauncher { get; set; }

        [Dependency]
        public GameState.GameStateProvider GameStateProvider { get; set; }

        [Dependency]
        public MinigameFatigueHandler MinigameFatigueHandler { get; set; }

        [Dependency]
        public MarketControllerProvider MarketControllerProvider { get; set; }

        [Dependency]
        public Controllers.Advertisement.AdsController AdsController { get; set; }

        private void Start()
        {
            var minigames = ConfigProviderProxy.ConfigProvider.MinigamesConfig.Minigames;
            foreach (var minigame in minigames)
            {
                SetMinigame(minigame);
            }
            SetRootSize(minigames.Length);

            AdsController.TryShowAnyAds();
        }

        private void SetMinigame(Minigame minigame)
        {
            // Tiles are created under the grid root in config order and kept in _buttons.
            var view = Instantiate(_prefabMinigameButton, _root);
            _buttons.Add(view);

            view.Minigame = minigame;
            view.Image.sprite = minigame.Sprite;
            view.Text.text = Localize(minigame.LocKey);

            var minigameInternal = minigame as MinigameInternal;
            if (minigameInternal != null)
            {
                view.Button.onClick.AddListener(() =>
                {
                    // The launch is passed as a callback, so it happens only if the fatigue check
                    // invokes it.
                    MinigameFatigueHandler.CheckFatigue((() => { MinigameLauncher.LaunchMinigameInternal(minigameInternal.MinigameType); }));
                });
            }
            else
            {
                var showCaseMinigame = minigame as ShowCase;
                if (showCaseMinigame != null)
                {
                    view.Button.onClick.AddListener(() =>
                    {
                        MarketControllerProvider.MarketController.ShowMarket();
                    });
                }
            }
        }

        private void SetRootSize(int itemsCount)
        {
            var glg = _root.GetComponent<GridLayoutGroup>();
            // Rows round up: 7 items with a constraintCount of 3 give 2 full rows plus 1 partial
            // row, so 3 rows.
            var rowCount = itemsCount/glg.constraintCount;
            if (itemsCount%glg.constraintCount != 0)
                rowCount++;
            // Height is the vertical padding plus one cell and one spacing per row, so spacing
            // after the last row is counted too.
            var newHeight = glg.padding.vertical + (glg.cellSize.y + glg.spacing.y)*rowCount;
            // The root only ever grows; if the content already fits, scrolling is turned off
            // instead.
            if (newHeight > _root.sizeDelta.y)
            {
                _root.sizeDelta = new Vector2(_root.sizeDelta.x, newHeight);
            }
            else
            {
                _scrollRect.enabled = false;
            }
        }

        public string Localize(string key)
        {
            return Localization.Get(key);
        }
    }
}
