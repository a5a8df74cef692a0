/*
 * Drives the level map screen. Init binds a MapView: it parents the clouds to the root for the
 * current level, sizes the scroll content from that root, centres the current level button, places
 * the bear and sets up level buttons, chests, the options/info panel and the info view. GetLevel
 * animates a level-up: the bear jumps from the previous button to the new one, clouds move when a
 * border level is crossed, and the map window hides before the reward window opens. Init must run
 * first, since the other methods read _mapView.
 */
using System;
using System.Globalization;
using System.Linq;
using DG.Tweening;
using MyBear.Config;
using MyBear.GameState;
using MyBear.GettingLevel;
using MyBear.Inap;
using MyBear.UI;
using MyBear.UI.View;
using MyBear.UI.View.Map;
using MyBear.Ui;
using UniRx;
using UnityDI;
using UnityEngine;
using Dependency = UnityDI.Dependency;

namespace MyBear.Map
{
    public class MapController : MyBear.Game.DependencyObject
    {
        [Dependency]
        public GettingLevelController GettingLevelController { get; set; }

        [Dependency]
        public GameStateProvider GameStateProvider { get; set; }

        [Dependency]
        public EditNameController EditNameController { get; set; }

        [Dependency]
        public global::Animation.Character.AgeController AgeController { get; set; }

        [Dependency]
        public ConfigProviderProxy ConfigProviderProxy { get; set; }

        [Dependency]
        public UiController UiController { get; set; }

        [Dependency]
        public PrefabProviderProxy PrefabProviderProxy { get; set; }

        [Dependency]
        public InappController InappController { get; set; }

        /// <summary>
        /// Starts with an empty handler so the delegate is never null when
        /// HideWindowAndShowLevelReward attaches it to a window's Close.
        /// </summary>
        public event Action OnLevelGetEnded = () => { };

        private const float BearJumpDuration = 2;
        private const float CloudMoveDuration = 1;
        private const string _2xInapKey = "com.fenbemex.mybear.slot_06";

        private StandartWindow _window;
        private MapState _state;
        private bool _panelOpen;
        private RectTransform _panelRectTransform;
        private MapView _mapView;
        private Tween _tween;


        public void Init(MapView mapView)
        {
            _panelOpen = false;
            _mapView = mapView;
            _window = mapView.GetComponent<StandartWindow>();
            _state = MapState.None;
            _panelRectTransform = mapView.OptionsPanel.GetComponent<RectTransform>();

            _mapView.PanelCloseButton.onClick.AddListener(HidePanel);
            _mapView.BarHideFader.onClick.AddListener(HidePanel);


            int level = GameStateProvider.CurrentLevel;

            // Order matters: SetContentSize reads the cloud parent set by SetCloudPosition, and
            // CenterCurrentLevelButton clamps against that content size.
            SetCloudPosition(level);
            SetContentSize();
            CenterCurrentLevelButton();
            SetBearPos(level);

            foreach (var buttonView in mapView.Buttons)
            {
                buttonView.Button.interactable = true;
                buttonView.SetMarkerActive(buttonView.Level == level);
                // Levels up to and including the current one are shown as received.
                var receive = level >= buttonView.Level;
                buttonView.SetTextLevelColor(receive
                    ? ConfigProviderProxy.ConfigProvider.LevelsConfig.ColorTextReceived
                    : ConfigProviderProxy.ConfigProvider.LevelsConfig.ColorTextNonReceived);
                buttonView.SetBgReceived(receive);
                buttonView.Button.onClick.AddListener(() =>
                {
                    // Level 1 has no reward window, so its button does nothing.
                    if (buttonView.Level == 1)
                    {
                        return;
                    }

                    var showRewardWindow = GettingLevelController.ShowRewardWindow(buttonView.Level);
                    showRewardWindow.OnWatchReward += () => { _window.Hide(); };
                });
                InitChests(buttonView);
            }

            mapView.OptionsButton.OnClick += () =>
            {
                SetState(MapState.Options);
                _mapView.InfoButton.isOn = false;
            };
            mapView.InfoButton.OnClick += () =>
            {
                SetState(MapState.Info);
                _mapView.OptionsButton.isOn = false;
            };

            mapView.InfoView.NameEditButton.onClick.AddListener(() => { EditNameController.ShowNameEditPanel(); });
            InitInfo(mapView.InfoView);
        }

        /// <summary>
        /// level is the level just reached; the map is first laid out for level - 1 so the jump
        /// starts from the previous button. Buttons for both level and level - 1 must exist,
        /// otherwise First throws.
        /// </summary>
        public void GetLevel(int level)
        {
            var isBorder = ConfigProviderProxy.ConfigProvider.LevelsConfig.GetBorderLevelValues().Contains(level);
            // At a border level the clouds, content size and scroll position are set for level -
            // 1, so the clouds can then move up by one root.
            if (isBorder)
            {
                SetCloudPosition(level - 1);
                SetContentSize();
                CenterCurrentLevelButton();
            }

            SetBearPos(level - 1);
            // Locks the map window and shows the fader while the animation plays.
            _window.CanHide = false;
            _mapView.OptionsPanel.SetActive(false);
            _mapView.Fader.SetActive(true);

            var currentButton = _mapView.Buttons.First(b => b.Level == level - 1);
            var nextButton = _mapView.Buttons.First(x => x.Level == level);

            var nextBearPosition = nextButton.BearPosition;

            // Jump of power 40 with one bounce over BearJumpDuration seconds; the reward window
            // opens after it, and at a border level only after the clouds have moved too.
            _mapView.Bear.transform.DOJump(nextBearPosition.transform.position, 40, 1, BearJumpDuration)
                .OnComplete(() =>
                {
                    if (!isBorder)
                    {
                        HideWindowAndShowLevelReward(level);
                        return;
                    }

                    MoveCloudToNextPosition().OnComplete(() => { HideWindowAndShowLevelReward(level); });
                });


            // Markers are reset to the before state, then cross-faded over the jump so the marker
            // follows the bear.
            currentButton.SetMarkerActive(true);
            nextButton.SetMarkerActive(false);
            currentButton.FadeMarker(false, BearJumpDuration);
            nextButton.FadeMarker(true, BearJumpDuration);
            // Text colour and background start in the not-received look and are then called with
            // BearJumpDuration to reach the received look.
            nextButton.SetTextLevelColor(ConfigProviderProxy.ConfigProvider.LevelsConfig.ColorTextNonReceived);
            nextButton.SetTextLevelColor(ConfigProviderProxy.ConfigProvider.LevelsConfig.ColorTextReceived,
                BearJumpDuration);
            nextButton.SetBgReceived(false);
            nextButton.SetBgReceived(BearJumpDuration);
        }


        private void SetCloudPosition(int level)
        {
            var cloudRoot = GetCloudRoot(level);
            // worldPositionStays false keeps the clouds' local offset, so they snap onto the new
            // root.
            _mapView.Clouds.SetParent(cloudRoot, false);
        }

        private Tweener MoveCloudToNextPosition()
        {
            // Relies on CurrentLevel already being the new level, so the move goes from the
            // previous border root to the next one.
            var currentLevel = GameStateProvider.CurrentLevel;
            var currentCloudRoot = GetCloudRoot(currentLevel);
            var prevCloudRoot = GetCloudRoot(currentLevel - 1);
            // Moves by the world-space distance between the two roots, then reparents; SetParent
            // keeps world position by default, so the clouds do not jump.
            var diff = currentCloudRoot.position - prevCloudRoot.position;
            var targetPos = _mapView.Clouds.position + diff;

            return _mapView.Clouds.DOMove(targetPos, CloudMoveDuration).OnComplete(() =>
            {
                _mapView.Clouds.SetParent(currentCloudRoot);
            });
        }

        /// <summary>
        /// Counts border levels at or below level to pick a root. With borders {5, 10}: level 3
        /// gives index 0, level 5 gives 1, level 12 gives 2, so CloudRoots needs one entry more
        /// than there are borders to cover levels past the last one.
        /// </summary>
        private RectTransform GetCloudRoot(int level)
        {
            var levels = ConfigProviderProxy.ConfigProvider.LevelsConfig.GetBorderLevelValues();
            var count = levels.Count(l => l <= level);
            return _mapView.CloudRoots[count];
        }

        private void SetContentSize()
        {
            var clouds = _mapView.Clouds;
            var content = _mapView.ScrollRect.content;
            // Content height equals the anchored y of the clouds' parent, so scrolling ends at the
            // clouds.
            var y = clouds.parent.GetComponent<RectTransform>().anchoredPosition.y;
            content.sizeDelta = new Vector2(content.sizeDelta.x, y);
        }

        private void CenterCurrentLevelButton()
        {
            var currentLevel = GameStateProvider.CurrentLevel;
            var levelButton = _mapView.Buttons.First(b => b.Level == currentLevel).GetComponent<RectTransform>();
            var content = _mapView.ScrollRect.content;

            var canvasSize = UiController.CanvasSize;
            var anchorCenterScreen = canvasSize.y / 2;
            var levelAnchoredPosY = levelButton.anchoredPosition.y;
            var diff = anchorCenterScreen - levelAnchoredPosY;
            var maxAnchor = content.sizeDelta.y / 2f;
            var minAnchor = canvasSize.y - content.sizeDelta.y / 2f;
            // Example: canvas height 1000, content height 3000, button at y 2200. Centre is 500,
            // diff is -1700, bounds are -500 to 1500, and 1500 - 1700 = -200 lies inside, so
            // content y becomes -200. The clamp stops the content from scrolling past either end.
            var y = Mathf.Clamp(content.sizeDelta.y / 2f + diff, minAnchor, maxAnchor);
            content.anchoredPosition = new Vector2(content.anchoredPosition.x, y);
        }

        private void InitChests(MapButtonView view)
        {
            // Level 1 has no chest, and levels already reached hide all chests.
            if (view.Level == 1)
            {
                return;
            }

            if (view.Level <= GameStateProvider.CurrentLevel)
            {
                view.SingleChest.gameObject.SetActive(false);
                view.FirstChest.gameObject.SetActive(false);
                view.SecondChest.gameObject.SetActive(false);
            }
            else
            {
                // Throws if LevelsConfig has no entry for this level; null icons are dropped
                // before counting.
                var level = ConfigProviderProxy.ConfigProvider.LevelsConfig.Levels.First(l => l.LevelVal == view.Level);
                var chestSprites = level.ChestIcons.Where(ci => ci != null).ToArray();
                // Zero icons hides every chest and leaves SingleChest with a null sprite, one icon
                // uses the single chest, two or more fill the pair and ignore the rest.
                if (chestSprites.Length < 2)
                {
                    view.FirstChest.gameObject.SetActive(false);
                    view.SecondChest.gameObject.SetActive(false);
                    view.SingleChest.gameObject.SetActive(chestSprites.Length > 0);
                    view.SingleChest.sprite = chestSprites.FirstOrDefault();
                }
                else
                {
                    view.SingleChest.gameObject.SetActive(false);
                    view.FirstChest.gameObject.SetActive(true);
                    view.SecondChest.gameObject.SetActive(true);

                    view.FirstChest.sprite = chestSprites[0];
                    view.SecondChest.sprite = chestSprites[1];
                }
            }
        }

        private void InitInfo(MapInfoView mapViewInfoView)
        {
            // Invariant culture keeps the decimal separator fixed; the same string feeds the
            // localized bonus text and XpBonus.
            var bonus = GameStateProvider.GameState.CharacterParams.Experience.Bonus
                .ToString(CultureInfo.InvariantCulture);
            mapViewInfoView.BonusText.Localize(bonus);
            mapViewInfoView.Name.text = GameStateProvider.Name;
            mapViewInfoView.Level.text = GameStateProvider.CurrentLevel.ToString();
            mapViewInfoView.Size.text = AgeController.GetSizeName();
            mapViewInfoView.XpBonus.text = bonus;

            var slotsCount = ConfigProviderProxy.AlbumConfig.GetSlots().Count();
            var stickerCount = GameStateProvider.GameState.AlbumParams.StickerCount;
            mapViewInfoView.Stickers.text = stickerCount + "/" + slotsCount;
            // Keeps the name current after edits; the subscription ends with the info view's
            // GameObject.
            GameStateProvider.NameSubject.Subscribe(s => { mapViewInfoView.Name.text = s; })
                .AddTo(mapViewInfoView);
        }

        private void SetBearPos(int level)
        {
            var currentButton = _mapView.Buttons.First(x => x.Level == level);
            var bearPosition = currentButton.BearPosition;
            _mapView.Bear.transform.position = bearPosition.transform.position;
        }

        public void SetState(MapState state)
        {
            // Only a closed panel is opened; the tween is created paused so SetTween can drop it
            // while another is still running.
            if (!_panelOpen)
            {
                _mapView.PanelCloseButton.gameObject.SetActive(true);
                _mapView.BarHideFader.gameObject.SetActive(true);
                SetTween(_panelRectTransform.DOAnchorPosY(_mapView.EndPos, _mapView.MoveTime).Pause(), true);
            }

            switch (state)
            {
                case MapState.Options:
                    if (_state != state)
                    {
                        _mapView.OptionsTab.SetActive(true);
                        _mapView.InfoTab.SetActive(false);
                    }

                    break;
                case MapState.Info:
                    if (_state != state)
                    {
                        _mapView.OptionsTab.SetActive(false);
                        _mapView.InfoTab.SetActive(true);
                    }

                    break;
            }

            _state = state;
        }

        private void HidePanel()
        {
            _mapView.InfoButton.isOn = false;
            _mapView.OptionsButton.isOn = false;

            // If a previous tween is still playing, the close request is dropped and _panelOpen
            // stays true, so the close button and fader remain shown.
            SetTween(_panelRectTransform.DOAnchorPosY(_mapView.StartPos, _mapView.MoveTime).Pause(), false);
            if (!_panelOpen)
            {
                _mapView.PanelCloseButton.gameObject.SetActive(false);
                _mapView.BarHideFader.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Lets one panel tween play at a time: the first always plays, later ones play only once
        /// the last has finished, otherwise the new tween is killed and _panelOpen keeps its value.
        /// </summary>
        private void SetTween(Tween tween, bool open)
        {
            if (_tween == null)
            {
                _panelOpen = open;
                _tween = tween.Play();
                return;
            }

            if (_tween != null && !_tween.IsPlaying())
            {
                _tween = tween.Play();
                _panelOpen = open;
            }
            else
            {
                tween.Kill();
            }
        }

        private void HideWindowAndShowLevelReward(int level)
        {
            _window.Hide();
            var levelPrefab = GettingLevelController.ShowRewardWindow(level);
            var window = levelPrefab.GetComponent<Window>();
            // Adds the handlers OnLevelGetEnded holds at this moment; handlers subscribed to the
            // event later are not added to this window.
            window.Close += OnLevelGetEnded;
            // After the final level the reward window's Close also opens LastLevelView on top,
            // without hiding other windows.
            if (level == ConfigProviderProxy.ConfigProvider.LevelsConfig.MaxLevel.LevelVal)
            {
                window.Close += () =>
                {
                    UiController.ShowWindow(PrefabProviderProxy.PrefabProvider.LastLevelView,
                        new ShowParams { AllowReplayKit = true, ChangeStateToEmpty = false, HidePreviousWindows = false });
                };
            }
        }
    }
}
