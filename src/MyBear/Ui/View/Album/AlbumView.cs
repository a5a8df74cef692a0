/*
 * Runs the sticker album screen. Config blocks become an ordered list of page settings: every page
 * up to the first unfinished block, then a reward page for that block. Three recycled AlbumPage
 * objects are fed through a scroll-snap controller, and the selected index is saved to
 * AlbumParams. When the player drags a hand sticker, the view scrolls step by step to the
 * sticker's page and marks the matching slot. On drop, it checks how much the sticker overlaps the
 * slot, pastes it, and grants any image, page or block reward through a chain of windows. Init
 * runs on Start, and SetStartPage only selects a page directly once Init has finished; before that
 * it stores the index for Init.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using DRARITEC.Audio;
using DRARITEC.Unity.Extensions;
using UniRx;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.UI;
using Config.MyBearConfig.UpgardableItems;
using MyBear.Album;
using MyBear.Character.Actions;
using MyBear.Character.Customization;
using MyBear.Config.Album;
using MyBear.Enums;
using MyBear.GameState;
using MyBear.ItemViewers;
using MyBear.Spawner;
using MyBear.Store;
using MyBear.UI.Common;
using MyBear.UI.Common.InfiniteScrollSnapRect;
using MyBear.Stat;
using MyBear.Ui;
using MyBear.Ui.Common;
using Currencies = MyBear.Store.Currencies;
using Component = UnityEngine.Component;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

namespace MyBear.UI.View.Album
{
    /// <summary>
    /// Also serves as its own ISoundPlayer. Every sound in the album passes through PlaySound.
    /// </summary>
    public class AlbumView : SceneObject, ISoundPlayer
    {
        [Dependency]
        public ConfigProviderProxy ConfigProviderProxy { get; set; }
        
        [Dependency]
        public UiController UiController { get; set; }
        
        [Dependency]
        public GameStateProvider GameStateProvider { get; set; }
        
        [Dependency]
        public ObjectSpawner ObjectSpawner { get; set; }
        
        [Dependency]
        public PrefabProviderProxy PrefabProviderProxy { get; set; }
        
        [Dependency]
        public AlbumStickerRandomizer AlbumStickerRandomizer { get; set; }
        
        [Dependency]
        public UserRating.AppRatingController AppRatingController { get; set; }

        [Dependency]
        public ActionsHandler ActionsHandler { get; set; }
        
        [Dependency]
        public ItemViewer ItemViewer { get; set; }
        
        /// <summary>
        /// Its drag and lerp events decide whether the top hand sticker can be touched. Its
        /// NextScreen/PreviousScreen calls drive the automatic scroll toward a dragged sticker's
        /// page.
        /// </summary>
        [SerializeField]
        private InfiniteScrollSnapRectTouch _snapRect;

        [Space]
        [SerializeField]
        private Text _textPageIndex;
        [SerializeField]
        private GameObject _starPageIndex;
        
        [Space]
        [SerializeField]
        private Button _buttonCardDeck;
        [SerializeField]
        private Button _buttonStickerPack;
        [SerializeField]
        private GameObject _prefabStickerStoreWindow;
        [SerializeField]
        private GameObject _prefabGetStickerWindow;

        [Space]
        [SerializeField]
        private Transform _handStickersRoot;
        [SerializeField]
        private HandSticker _prefabHandStickerVertical;
        [SerializeField]
        private HandSticker _prefabHandStickerHorizantal;
        
        [Space]
        [SerializeField]
        private Button _rewardButton;
        [SerializeField]
        private Image _rewardIconHard;
        [SerializeField]
        private Image _rewardIconSoft;
        [SerializeField]
        private Text _rewardTextMoney;
        [SerializeField]
        private Image _rewardReceived;
        [SerializeField]
        private PageRewardView _prefabPageRewardWindow;
        [SerializeField]
        private PageRewardPreshowView _prefabPageRewardPreshowWindow;
        [SerializeField]
        private GameObject _prefabImageRewardWidow;
        [SerializeField]
        private GameObject _prefabBlockRewardWindow;
        
        [Space]
        [SerializeField]
        private Button _buttonContents;
        [SerializeField]
        private GameObject _prefabContentsWindow;
        
        [Space]
        [SerializeField]
        private GameObject _packCounter;
        [SerializeField]
        private Text _textPackCount;
        
        [Space]
        [SerializeField]
        private GameObject _prefabAlbumCompleteWindow;
        
        private AlbumConfig _config;
        /// <summary>
        /// Every config page in config order. Page numbers shown in reward windows are positions in
        /// this list plus one.
        /// </summary>
        private List<Page> _configPages;
        /// <summary>
        /// The sequence the player can browse. It can be shorter than _configPages and may end with
        /// one reward page.
        /// </summary>
        private List<PageSettings> _pageSettings;
        private List<CollectibleImage> _configImages;
        private List<Slot> _configSlots;
        /// <summary>
        /// Index into _pageSettings. Set it through SelectedPageIndex so the choice is also written
        /// to AlbumParams.
        /// </summary>
        private int _selectedPageIndex;
        /// <summary>
        /// Index of the page an automatic scroll is heading to while a sticker is dragged.
        /// OnItemScrollEnded resets it to -1 on arrival.
        /// </summary>
        private int _targetPageIndex;
        private bool _inited;
        /// <summary>
        /// Set when the target page is four or more pages away. The next scroll then loads the page
        /// next to the target instead of the usual neighbour.
        /// </summary>
        private bool _jumpToNext;
        /// <summary>
        /// Exactly three pages are used by UpdatePages (left, centre, right). It re-sorts them by x
        /// position each time.
        /// </summary>
        private AlbumPage[] _activePages;
        private AlbumSlot _selectedSlot;
        private AlbumImage _selectedAlbumImage;
        /// <summary>
        /// Raised at the end of every OnItemScrolled. It starts with an empty handler, so invoking
        /// it after OnItemScrollEnded unsubscribes still has a target.
        /// </summary>
        private event Action _onItemScrollEnded = () => { };
        private HandSticker _selectedHandSticker;
        
        /// <summary>
        /// Hand stickers currently on screen, found by slot id. FadeDeck and SetHandStickerActive
        /// treat the first entry specially.
        /// </summary>
        private List<HandSticker> _activeHandStickers = new List<HandSticker>();
        /// <summary>
        /// Slot size of a vertical sticker. Horizontal stickers get it with width and height
        /// swapped.
        /// </summary>
        private Vector2 _standardSlotSize;
        private Tweener _tweenerScalingButtonPack;
        /// <summary>
        /// Pending rewards. OnStikerPasted sets _rewardBlock, _rewardPage and _rewardImage, and the
        /// Show* methods clear each one when they display it.
        /// </summary>
        private Block _rewardBlock;
        private Page _rewardPage;
        private CollectibleImage _rewardImage;
        private List<Tweener> _fadeTweeners = new List<Tweener>();
        /// <summary>
        /// -1 means no override. When set, the next OnItemScrolled uses it as the new selected
        /// index instead of stepping by the scroll direction.
        /// </summary>
        private int _nextPageIndex = -1;
        /// <summary>
        /// A start page requested before Init ran. -1 means none.
        /// </summary>
        private int _startPageIndex = -1;
        /// <summary>
        /// False while the page reward animation plays. All button handlers and sticker touch
        /// checks return early while it is false.
        /// </summary>
        private bool _buttonsActive = true;
        private GenericScrollSnapController<AlbumPage, PageSettings> _scrollSnapController;
        
        private AlbumParams AlbumParams
        {
            get { return GameStateProvider.GameState.AlbumParams; }
        }
        
        private Money Money
        {
            get { return GameStateProvider.GameState.Money; }
        }
        
        /// <summary>
        /// The setter saves the index to AlbumParams. LoadSelectedPageIndex writes the field
        /// directly, so its one-step back from a reward page is not saved.
        /// </summary>
        private int SelectedPageIndex
        {
            get { return _selectedPageIndex; }
            set
            {
                _selectedPageIndex = value;
                AlbumParams.SelectedPageIndex = _selectedPageIndex;
            }
        }

        private void Start()
        {
            Init();
        }

        /// <summary>
        /// Before Init the index is only stored, because the page settings and scroll controller do
        /// not exist yet.
        /// </summary>
        public void SetStartPage(int index)
        {
            if (_inited)
            {
                SelectPageAt(index);
                return;
            }
            
            _startPageIndex = index;
        }

        /// <summary>
        /// Order matters. The page settings must exist before the saved index is checked against
        /// their count. _configSlots must be loaded before UpdatePages computes slot indices.
        /// _standardSlotSize must be read before any hand sticker is created. _inited is set last,
        /// so SetStartPage keeps deferring until everything is ready.
        /// </summary>
        private void Init()
        {
            _config = ConfigProviderProxy.ConfigProvider.AlbumConfig;
            _configPages = _config.GetPages().ToList();
            SetPageSettings();
            LoadSelectedPageIndex();
            _configImages = _config.GetImages().ToList();
            _configSlots = _config.GetSlots().ToList();

            // The drag and lerp start and end events all re-check whether the top hand sticker can
            // be grabbed.
            _snapRect.OnDragBegin += CheckIfCanMoveStickers;
            _snapRect.OnDragEnd += CheckIfCanMoveStickers;
            _snapRect.OnLerpingBegin += CheckIfCanMoveStickers;
            _snapRect.OnLerpingEnd += CheckIfCanMoveStickers;
            
            _scrollSnapController = new GenericScrollSnapController<AlbumPage, PageSettings>(_snapRect);
            // The returned pages are kept and sorted by position inside UpdatePages.
            _activePages = _scrollSnapController.Init(UiController.CanvasSize, UiController.CanvasScale).ToArray();
            
            foreach (var activePage in _activePages)
            {
                // Viewing the reward on a reward page hides the whole album window.
                activePage.GetComponent<RewardItemView>().OnViewReward += HideWindow;
                // Pages may open a full-screen image only while no sticker is being dragged.
                activePage.CanShowFullScreenImage = () => _selectedHandSticker == null;
            }
            
            _scrollSnapController.OnItemScrolled += OnItemScrolled;
            UpdatePages();
            _standardSlotSize = _activePages.First(ap => !ap.IsRewardPage).StandardSlotSize;
            SetHandStickers();
            SetDeckHandStickersActive();
            SetButtonPackScaling();
            // Any change to the hand rebuilds the sticker stack, its visibility and the pack
            // button pulse. AddTo ties the subscription to this component's lifetime.
            AlbumParams.SubjectHandChanged.Subscribe(u =>
            {
                SetHandStickers();
                SetDeckHandStickersActive();
                SetButtonPackScaling();
            }).AddTo(this);
            SetButtons();
            SetPacksCount(AlbumParams.StickerPackCount);
            AlbumParams.SubjectStickerPackChanged.Subscribe(SetPacksCount).AddTo(this);
            // Opening the album clears the new-sticker flag.
            SetStickersSeen();
            
            if (_startPageIndex >= 0)
            {
                SelectPageAt(_startPageIndex);
            }
            
            _inited = true;
        }

        private void SetButtons()
        {
            _buttonCardDeck.onClick.AddListener(OnButtonCardDeckClick);
            _buttonContents.onClick.AddListener(OnButtonContentsClick);
            _buttonStickerPack.onClick.AddListener(OnButtonStickerPackClick);
        }

        /// <summary>
        /// Example: block A has two pages and is complete, block B has three pages and is not, and
        /// block C follows. The result is A1, A2, B1, B2, B3, then a reward page for B. C stays
        /// hidden until B is finished. When every block is complete, all pages are listed and there
        /// is no reward page. This runs again after a block reward window closes, which reveals the
        /// next block.
        /// </summary>
        private void SetPageSettings()
        {
            var block = _config.Blocks.FirstOrDefault(b => !AlbumParams.IsBlockComplete(b));
            
            if (block == null)
            {
                _pageSettings = _configPages.Select(p => new PageSettings
                {
                    Page = p
                }).ToList();
            }
            else
            {
                _pageSettings = new List<PageSettings>();
                
                foreach (var b in _config.Blocks)
                {
                    _pageSettings.AddRange(b.Pages.Select(p => new PageSettings
                    {
                        Page = p
                    }));

                    if (b == block)
                    {
                        break;
                    }
                }

                _pageSettings.Add(new PageSettings
                {
                    IsRewardPage = true,
                    RewardId = block.RewardItem,
                    RewardBackground = block.Background
                });
            }
        }
        
        /// <summary>
        /// A saved reward page is never reopened; the view steps back to the page before it. A
        /// saved index past the end (for example after the list got shorter) is replaced by the
        /// first unfinished non-reward page, or 0 if none is left.
        /// </summary>
        private void LoadSelectedPageIndex()
        {
            _selectedPageIndex = AlbumParams.SelectedPageIndex;

            if (_selectedPageIndex < _pageSettings.Count && _pageSettings[_selectedPageIndex].IsRewardPage)
            {
                _selectedPageIndex--;
            }

            if (_selectedPageIndex >= _pageSettings.Count)
            {
                var pageSetting = _pageSettings.FirstOrDefault(s => !s.IsRewardPage && !AlbumParams.IsPageComplete(s.Page));
                SelectedPageIndex = pageSetting == null ? 0 : _pageSettings.IndexOf(pageSetting);
            }
        }

        /// <summary>
        /// After sorting by x, the three pages get offsets -1, 0 and +1 around the selection,
        /// wrapping around the list. Reward pages get no slot start index, since they hold no
        /// slots.
        /// </summary>
        private void UpdatePages()
        {
            _activePages = _activePages.OrderBy(ap => ap.transform.position.x).ToArray();
            
            for (var i = 0; i < 3; i++)
            {
                var index = i - 1;
                // Example: with 6 settings and selection 0, the left page takes index (0+6-1)%6 =
                // 5, the centre takes 0 and the right takes 1.
                var pageSettings = _pageSettings[(SelectedPageIndex + _pageSettings.Count + index) % _pageSettings.Count];

                if (!pageSettings.IsRewardPage)
                {
                    _activePages[i].StartIndex = GetFirstSlotIndex(pageSettings.Page);
                }
            }
            
            _scrollSnapController.StartFrom(SelectedPageIndex, _pageSettings);
            SetTextPages();
            SetPageReward();
        }

        /// <summary>
        /// A reward page shows a star instead of a number. Otherwise the text is "n/total", where
        /// total leaves out a trailing reward page. Example: five pages plus a reward page with
        /// selection 2 shows "3/5".
        /// </summary>
        private void SetTextPages()
        {
            var pageSettings = _pageSettings[SelectedPageIndex];
            
            if (pageSettings.IsRewardPage)
            {
                _starPageIndex.SetActive(true);
                _textPageIndex.gameObject.SetActive(false);
                return;
            }
            
            _starPageIndex.SetActive(false);
            _textPageIndex.gameObject.SetActive(true);
            var lastPageIndex = _pageSettings.Last().IsRewardPage ? _pageSettings.Count - 1 : _pageSettings.Count;
            _textPageIndex.text = string.Format("{0}/{1}", SelectedPageIndex + 1, lastPageIndex);
        }
        
        /// <summary>
        /// An unfinished page shows its currency icon and "+amount", and a click opens a preview of
        /// the reward. A finished page shows only the received mark and does nothing on click.
        /// Listeners are cleared first so repeated calls do not stack handlers.
        /// </summary>
        private void SetPageReward()
        {
            var pageSettings = _pageSettings[SelectedPageIndex];

            if (pageSettings.IsRewardPage)
            {
                _rewardButton.gameObject.SetActive(false);
                return;
            }
            
            _rewardButton.gameObject.SetActive(true);

            var page = pageSettings.Page;
            var isComplete = AlbumParams.IsPageComplete(page);

            if (!isComplete)
            {
                _rewardButton.onClick.RemoveAllListeners();
                _rewardButton.onClick.AddListener(() => OnButtonRewardClick(page));
                _rewardIconHard.gameObject.SetActive(page.Currency == Currencies.Hard);
                _rewardIconSoft.gameObject.SetActive(page.Currency == Currencies.Soft);
                _rewardTextMoney.gameObject.SetActive(true);
                _rewardTextMoney.text = "+" + page.RewardMoney;
                _rewardReceived.gameObject.SetActive(false);
            }
            else
            {
                _rewardButton.onClick.RemoveAllListeners();
                _rewardIconHard.gameObject.SetActive(false);
                _rewardIconSoft.gameObject.SetActive(false);
                _rewardTextMoney.gameObject.SetActive(false);
                _rewardReceived.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// The deck button and every hand sticker are hidden on a reward page.
        /// </summary>
        private void SetDeckHandStickersActive()
        {
            var active = !_pageSettings[SelectedPageIndex].IsRewardPage;
            _buttonCardDeck.gameObject.SetActive(active);
            
            foreach (var activeHandSticker in _activeHandStickers)
            {
                activeHandSticker.gameObject.SetActive(active);
            }
        }
        
        /// <summary>
        /// The page that scrolled out of view is reused for the page beyond the new selection.
        /// Example: with 6 settings, selection 5 and direction +1, the selection wraps to 0 and the
        /// reused page loads index 1.
        /// </summary>
        private void OnItemScrolled(int direction, AlbumPage albumPage)
        {
            PlaySound(Sound.SFX0015_Album);
            
            if (_nextPageIndex >= 0)
            {
                SelectedPageIndex = _nextPageIndex;
                _nextPageIndex = -1;
            }
            else
            {
                SelectedPageIndex = (_pageSettings.Count + SelectedPageIndex + direction) % _pageSettings.Count;
            }
            
            int settingsIndex;

            // Jump example: selection 0, target 6, direction +1. This scroll selects 1, loads page
            // 5 and stores 5 as _nextPageIndex. The next scroll selects 5 and loads 6, and the one
            // after lands on 6. That takes three scrolls instead of six.
            if (_jumpToNext)
            {
                _jumpToNext = false;
                settingsIndex = _targetPageIndex - direction;
                _nextPageIndex = settingsIndex;
            }
            else
            {
                settingsIndex = (_pageSettings.Count + SelectedPageIndex + direction) % _pageSettings.Count;
            }
            
            var pageSettings = _pageSettings[settingsIndex];

            if (!pageSettings.IsRewardPage)
            {
                albumPage.StartIndex = GetFirstSlotIndex(pageSettings.Page);
            }
            
            albumPage.Init(pageSettings);
            SetTextPages();
            SetPageReward();
            SetDeckHandStickersActive();
            // Lets a running sticker-drag scroll take its next step toward the target page.
            _onItemScrollEnded();
        }
        
        /// <summary>
        /// Position of the page's first slot in the flat slot list. The page sets its slot
        /// numbering from it, so every page needs at least one image with at least one slot.
        /// </summary>
        private int GetFirstSlotIndex(Page page)
        {
            return _configSlots.IndexOf(page.Images.First().Slots.First());
        }
     
        /// <summary>
        /// With an empty hand the pack button pulses, and a new pulse starts only if none is
        /// running. Once the hand has stickers, the pulse is stopped and the button scale is reset
        /// to one.
        /// </summary>
        private void SetButtonPackScaling()
        {
            if (AlbumParams.StickerHandCount == 0)
            {
                if (_tweenerScalingButtonPack == null)
                {
                    ScaleButtonPack(true);
                }
                return;
            }
            
            if (_tweenerScalingButtonPack == null)
            {
                return;
            }
            
            if (_tweenerScalingButtonPack.IsPlaying())
            {
                _tweenerScalingButtonPack.Kill();
            }
            
            _buttonStickerPack.transform.localScale = Vector3.one;
            _tweenerScalingButtonPack = null;
        }

        /// <summary>
        /// The pulse continues by each tween's OnComplete starting the opposite tween. Example:
        /// with a pulse scale of 1.2 from scale one, the button grows to 1.2, shrinks back to one,
        /// and repeats.
        /// </summary>
        private void ScaleButtonPack(bool enlarge)
        {
            var scale = enlarge ? (_buttonStickerPack.transform.localScale * _config.ButtonPackPulseScale) : Vector3.one;
            var time = _config.ButtonPackPulseTime;
            _tweenerScalingButtonPack = DOTween.To(() => _buttonStickerPack.transform.localScale, sc => _buttonStickerPack.transform.localScale = sc, scale, time)
                .OnComplete(() => { ScaleButtonPack(!enlarge);});
        }
        
        /// <summary>
        /// With an empty hand the deck button stays clickable and opens the store. With stickers in
        /// hand it is disabled so the sticker stack receives input. Existing sticker objects are
        /// reused by slot id. Only the first sticker in display order can be touched, and only
        /// while buttons are active.
        /// </summary>
        private void SetHandStickers()
        {
            var handStickers = AlbumParams.GetHandStickersToShow().ToArray();
            
            if (!handStickers.Any())
            {
                _buttonCardDeck.enabled = true;
                _buttonCardDeck.GetComponent<ButtonListener>().enabled = true;
                return;
            }

            _buttonCardDeck.enabled = false;
            _buttonCardDeck.GetComponent<ButtonListener>().enabled = false;

            for (var i = 0; i < handStickers.Length; i++)
            {
                var id = handStickers[i];
                var handSticker = _activeHandStickers.FirstOrDefault(s => s.Slot.Id == id);

                if (handSticker == null)
                {
                    handSticker = InstantiateHandSticker(id);
                    _activeHandStickers.Add(handSticker);
                }

                handSticker.GetComponent<Image>().raycastTarget = i == 0 && _buttonsActive;
            }
        }

        /// <summary>
        /// Finds the slot's image, page and block in config; each First throws if the id is
        /// missing. The new object is placed as first sibling, so it is drawn beneath stickers
        /// already shown. Its slot number is the 1-based position in the flat slot list.
        /// </summary>
        private HandSticker InstantiateHandSticker(string id)
        {
            var slot = _configSlots.First(s => s.Id == id);
            var image = _configImages.First(i => i.Slots.Contains(slot));
            var page = _configPages.First(p => p.Images.Contains(image));
            var block = _config.Blocks.First(b => b.Pages.Contains(page));

            var prefab = slot.Vertical ? _prefabHandStickerVertical : _prefabHandStickerHorizantal;
            var handSticker = Instantiate(prefab, _handStickersRoot).GetComponent<HandSticker>();
            handSticker.GetComponent<Image>().sprite = ObjectSpawner.GetStickerSprite(id);
            handSticker.transform.SetAsFirstSibling();
            handSticker.StandardSlotSize = slot.Vertical ? _standardSlotSize : new Vector2(_standardSlotSize.y, _standardSlotSize.x);
            handSticker.Block = block;
            handSticker.Page = page;
            handSticker.CollectibleImage = image;
            handSticker.SetSlot(slot, _configSlots.IndexOf(slot) + 1);
            // The sticker calls IsHandStickerPasted on drop to ask whether it landed.
            handSticker.IsPasted = IsHandStickerPasted;
            handSticker.OnStickerBeginDrag = OnStickerBeginDrag;

            return handSticker;
        }
        
        /// <summary>
        /// Clearing _selectedSlot means a drop before the target page is reached is rejected. The
        /// handler is removed before it is added so it is never subscribed twice. The direct call
        /// starts the first scroll step, or finishes at once if the target is already the current
        /// page. Manual scrolling stays locked until the target is reached.
        /// </summary>
        private void OnStickerBeginDrag(HandSticker sticker)
        {
            PlaySound(Sound.SFX0021_CardOut);
            _selectedSlot = null;
            _selectedHandSticker = sticker;
            _targetPageIndex = _pageSettings.IndexOf(_pageSettings.First(s => s.Page == sticker.Page));
            _jumpToNext = Math.Abs(_selectedPageIndex - _targetPageIndex) >= 4;
            _onItemScrollEnded -= OnItemScrollEnded;
            _onItemScrollEnded += OnItemScrollEnded;
            SetScrollDragActive(false);
            OnItemScrollEnded();
            FadeDeck(false);
        }

        /// <summary>
        /// Running fades are killed first so a fade-in and a fade-out never fight over the same
        /// colour. The deck image and every hand sticker after the first are faded, and the first
        /// one stays fully visible.
        /// </summary>
        private void FadeDeck(bool fadeIn)
        {
            foreach (var fadeTweener in _fadeTweeners)
            {
                if (fadeTweener.IsPlaying())
                {
                    fadeTweener.Kill();
                }
            }
            
            _fadeTweeners.Clear();
            var endValue = fadeIn ? 1f : 0f;
            var time = _config.DeckFadeTime;
            var deckImage = _buttonCardDeck.GetComponent<Image>();
            var tweener = DOTween.ToAlpha(() => deckImage.color, color => deckImage.color = color, endValue, time);
            _fadeTweeners.Add(tweener);
            
            if (_activeHandStickers.Count <= 1)
            {
                return;
            }

            for (var i = 1; i < _activeHandStickers.Count; i++)
            {
                var handStickerImage = _activeHandStickers[i].GetComponent<Image>();
                tweener = DOTween.ToAlpha(() => handStickerImage.color, color => handStickerImage.color = color,
                    endValue, time);
                _fadeTweeners.Add(tweener);
            }
        }

        /// <summary>
        /// While a sticker is being dragged it stays touchable. Disabled controls make it
        /// untouchable. Otherwise it can be grabbed only when the scroll rect is neither being
        /// dragged nor lerping.
        /// </summary>
        private void CheckIfCanMoveStickers()
        {
            if (_selectedHandSticker != null)
            {
                SetHandStickerActive(true);
                return;
            }
            
            if (!_buttonsActive)
            {
                SetHandStickerActive(false);
                return;
            }
            
            SetHandStickerActive(!_snapRect.IsLerping && !_snapRect.IsDraging);
        }

        private void SetScrollDragActive(bool active)
        {
            _snapRect.BlockDrag = !active;
            _snapRect.ButtonNext.enabled = active;
            _snapRect.ButtonPrev.enabled = active;
        }

        /// <summary>
        /// Only the first listed hand sticker is touched here. The others keep whatever
        /// SetHandStickers gave them.
        /// </summary>
        private void SetHandStickerActive(bool active)
        {
            var handSticker = _activeHandStickers.FirstOrDefault();
            
            if (handSticker == null)
            {
                return;
            }

            handSticker.GetComponent<Image>().raycastTarget = active;
        }

        /// <summary>
        /// The scroll, the top sticker and the button handlers are switched together around the
        /// page reward animation.
        /// </summary>
        private void SetControlsActive(bool active)
        {
            SetScrollDragActive(active);
            SetHandStickerActive(active);
            _buttonsActive = active;
        }

        /// <summary>
        /// Called once when a drag starts, then after every scroll, moving one screen toward the
        /// target. On arrival it unsubscribes, resolves the slot to paste into, and unlocks manual
        /// scrolling.
        /// </summary>
        private void OnItemScrollEnded()
        {
            if (_targetPageIndex == SelectedPageIndex)
            {
                _targetPageIndex = -1;
                _onItemScrollEnded -= OnItemScrollEnded;
                OnTargetPageSelected();
                SetScrollDragActive(true);
                return;
            }
            
            if (_targetPageIndex > SelectedPageIndex)
            {
                _snapRect.NextScreen();
            }
            else
            {
                _snapRect.PreviousScreen();
            }
        }

        /// <summary>
        /// If the sticker was already dropped, nothing is resolved and _selectedSlot stays null.
        /// Otherwise it searches the visible copy of the sticker's page for the slot with the same
        /// id, keeps that slot and its image for pasting, and makes the slot number pulse as a
        /// hint.
        /// </summary>
        private void OnTargetPageSelected()
        {
            if (_selectedHandSticker == null)
            {
                return;
            }

            var page = _activePages.First(ap => ap.Settings.Page == _selectedHandSticker.Page);
            
            foreach (var albumImage in page.AlbumImages)
            {
                _selectedSlot = albumImage.AlbumSlots.FirstOrDefault(s => s.Slot.Id == _selectedHandSticker.Slot.Id) as AlbumSlot;

                if (_selectedSlot != null)
                {
                    _selectedAlbumImage = albumImage;
                    break;
                }
            }

            _selectedSlot.PulseNumber(true);
        }

        /// <summary>
        /// Called by the hand sticker when it is dropped. A drop before the target slot is known
        /// always fails. Either way, the selected sticker is cleared and touch rules are
        /// re-checked.
        /// </summary>
        private bool IsHandStickerPasted(HandSticker sticker)
        {
            FadeDeck(true);
            
            if (_selectedSlot == null)
            {
                _selectedHandSticker = null;
                CheckIfCanMoveStickers();
                return false;
            }
            
            _selectedSlot.PulseNumber(false);
            var stickerWorldCorners = new Vector3[4];
            var slotWorldCorners = new Vector3[4];
            (sticker.transform as RectTransform).GetWorldCorners(stickerWorldCorners);
            (_selectedSlot.transform as RectTransform).GetWorldCorners(slotWorldCorners);
            // GetWorldCorners gives bottom-left at index 0 and top-right at index 2. The overlap
            // is estimated as the sticker size minus the absolute offset between the two
            // bottom-left corners.
            var diffWorldCorners = new Vector2(Math.Abs(slotWorldCorners[0].x - stickerWorldCorners[0].x), Math.Abs(slotWorldCorners[0].y - stickerWorldCorners[0].y));
            var stickerSize = new Vector2(stickerWorldCorners[2].x - stickerWorldCorners[0].x, stickerWorldCorners[2].y - stickerWorldCorners[0].y);
            var vectorArea = stickerSize - diffWorldCorners;
            // Example: a 100×100 sticker offset by (20, 10) overlaps 80×90 = 7200, which is 72% of
            // its area. It is pasted if StickerAreaPercentage is 72 or less. A negative overlap on
            // either axis always fails.
            var isPasted = vectorArea.x > 0f && vectorArea.y > 0f && vectorArea.x * vectorArea.y / (stickerSize.x * stickerSize.y) * 100f >= _config.StickerAreaPercentage;

            if (isPasted)
            {
                // This call reads _selectedHandSticker, so it must run before the field is cleared
                // below.
                OnStikerPasted(sticker.Slot.Id);
                _selectedHandSticker = null;
                CheckIfCanMoveStickers();
                return true;
            }
            
            _selectedHandSticker = null;
            CheckIfCanMoveStickers();
            return false;
        }

        /// <summary>
        /// The pasted slot and its image are moved to the end of their siblings so they draw on
        /// top, and the sticker is moved into the album in AlbumParams. Completion is then checked
        /// in nested steps. A finished image records its reward item. A finished page also pays
        /// money, sends stats and an action, and records the page. A finished block also records
        /// its block and sends stats with a 1-based block index.
        /// </summary>
        private void OnStikerPasted(string id)
        {
            PlaySound(Sound.SFX0050_StickerReady);
            _activeHandStickers.RemoveAll(s => s.Slot.Id == id);
            _selectedSlot.transform.SetAsLastSibling();
            _selectedAlbumImage.transform.SetAsLastSibling();
            _selectedSlot.Paste();
            AlbumParams.MoveStickerToAlbum(id);
            var image = _selectedHandSticker.CollectibleImage;
            var isCompleteImage = AlbumParams.IsImageComplete(image);

            if (!isCompleteImage)
            {
                return;
            }
            
            var addItem = !string.IsNullOrEmpty(image.RewardItem);
            
            if (addItem)
            {
                AddItemToNewItems(image.RewardItem);
                _rewardImage = image;
            }
            
            var page = _selectedHandSticker.Page;
            var isCompletePage = AlbumParams.IsPageComplete(page);

            if (isCompletePage)
            {
                Money.AddMoney(page.Currency, page.RewardMoney);
                StatSender.SendEvent(page.Currency == Currencies.Soft ? GameEvents.Soft_Plus : GameEvents.Hard_Plus, new StatEvent("Album"));
                ActionsHandler.Subject.OnNext(ActionEnum.AlbumPageFinished);
                _rewardPage = page;
                var block = _selectedHandSticker.Block;
                var isCompleteBlock = AlbumParams.IsBlockComplete(block);
                
                if (isCompleteBlock)
                {
                    _rewardBlock = block;

                    AddItemToNewItems(block.RewardItem);

                    int blockIndex = _config.Blocks.IndexOf(block) + 1;

                    StatSender.SendEvent(GameEvents.ALBUM_End_Block, new StatEvent(blockIndex.ToString()));
                    StatSender.SendEvent(GameEvents.ALBUM_End_Block_Level, new StatEvent(blockIndex.ToString(), GameStateProvider.CurrentLevel.ToString()));
                }
            }
            
            // The page reward window chains any block or image reward after it. An image reward on
            // its own opens directly.
            if (isCompletePage)
            {
                ShowPageReward();
            }
            else if (addItem)
            {
                ShowImageReward();
            }
        }
        
        /// <summary>
        /// Environment items are added to the upgrade list and customization items to the clothes
        /// list. Any other item only logs an error.
        /// </summary>
        private void AddItemToNewItems(string id)
        {
            var item = ItemViewer.GetItem(id);
            var environmentItem = item as EnvironmentItem;

            if (environmentItem != null)
            {
                GameStateProvider.GameState.UpgradeParams.AddNewItem(id);
                return;
            }
            
            var customizationItem = item as Item;

            if (customizationItem != null)
            {
                GameStateProvider.GameState.ItemsParams.ClothesParams.AddNewItem(id);
                return;
            }
            
            Debug.LogErrorFormat("Can't add item as newItem with id {0}", id);
        }

        /// <summary>
        /// Controls are locked while the animation runs. The button scales up and back, the
        /// currency icon and amount fade out, and the received mark fades in. The faded pieces get
        /// alpha 1 again before being hidden, so a later SetPageReward shows them at full opacity.
        /// The page is captured locally because _rewardPage is cleared at the end.
        /// </summary>
        private void ShowPageReward()
        {
            SetControlsActive(false);
            _rewardButton.onClick.RemoveAllListeners();
            var page = _rewardPage;
            var time = _config.PageMoneyPulseTime;
            var startScale = _rewardButton.transform.localScale;
            var endScale = startScale * _config.PageMoneyPulseScale;
            DOTween.To(() => _rewardButton.transform.localScale, sc => _rewardButton.transform.localScale = sc, endScale, time)
                .OnComplete(() =>
                {
                    DOTween.To(() => _rewardButton.transform.localScale, sc => _rewardButton.transform.localScale = sc, startScale, time);
                    var rewardIcon = page.Currency == Currencies.Hard ? _rewardIconHard : _rewardIconSoft;
                    DOTween.ToAlpha(() => rewardIcon.color, c => rewardIcon.color = c, 0f, time).OnComplete(() =>
                    {
                        rewardIcon.color = rewardIcon.color.SetAlpha(1f);
                        rewardIcon.gameObject.SetActive(false);
                    });
                    DOTween.ToAlpha(() => _rewardTextMoney.color, c => _rewardTextMoney.color = c, 0f, time).OnComplete(() =>
                    {
                        _rewardTextMoney.color = _rewardTextMoney.color.SetAlpha(1f);
                        _rewardTextMoney.gameObject.SetActive(false);
                    });
                    _rewardReceived.gameObject.SetActive(true);
                    _rewardReceived.color = _rewardReceived.color.SetAlpha(0f);
                    DOTween.ToAlpha(() => _rewardReceived.color, c => _rewardReceived.color = c, 1f, time)
                        .OnComplete(() =>
                        {
                            // Shown on top of the album. The page number is its 1-based position
                            // among all config pages.
                            var pageRewardView = UiController.ShowWindow<PageRewardView>(_prefabPageRewardWindow.gameObject, new ShowParams {HidePreviousWindows = false});
                            var pageIndex = _configPages.IndexOf(page) + 1;
                            pageRewardView.Init(pageIndex, page.RewardMoney, page.Currency);
                            SetControlsActive(true);
                            var window = pageRewardView.GetComponent<StandartWindow>();
                            
                            // Closing this window opens the block reward if one is pending, or
                            // else the image reward. The app rating check runs either way.
                            if (_rewardBlock != null)
                            {
                                window.Close += ShowBlockReward;
                            }
                            else if(_rewardImage != null)
                            {
                                window.Close += ShowImageReward;
                            }
                            
                            window.Close += ShowRateAppWindowPage;
                            _rewardPage = null;
                        });
                });
        }
        
        /// <summary>
        /// Shows the completed image and its reward item. Viewing the reward closes both this
        /// window and the album. The pending image is cleared once the window has it.
        /// </summary>
        private void ShowImageReward()
        {
            PlaySound(Sound.SFX0051_Confetti);
            var imageWindow = UiController.ShowWindow<AlbumImageShowView>(_prefabImageRewardWidow, new ShowParams {HidePreviousWindows = false});
            imageWindow.Init(_rewardImage);
            var rewardItemView = imageWindow.GetComponent<RewardItemView>();
            rewardItemView.Init(_rewardImage.RewardItem);
            rewardItemView.OnViewReward += () =>
            {
                imageWindow.GetComponent<Window>().Hide();
                HideWindow();
            };

            _rewardImage = null;
        }
        
        /// <summary>
        /// The block's reward is shown together with the pending reward of the image that finished
        /// the block, and both are cleared. The window also gets the next block's page count, which
        /// is 0 after the last block.
        /// </summary>
        private void ShowBlockReward()
        {
            var blockRewardView = UiController.ShowWindow<BlockRewardView>(_prefabBlockRewardWindow);
            var items = new List<string> {_rewardBlock.RewardItem};

            if (_rewardImage != null)
            {
                items.Add(_rewardImage.RewardItem);
                _rewardImage = null;
            }

            var blockIndex = _config.Blocks.IndexOf(_rewardBlock);
            _rewardBlock = null;
            var nextBlock = _config.Blocks.Count > blockIndex + 1 ? _config.Blocks[blockIndex + 1] : null;
            var pageCount = nextBlock == null ? 0 : nextBlock.Pages.Count;
            blockRewardView.Init(items, pageCount);
            blockRewardView.OnViewReward += HideWindow;
            var window = blockRewardView.GetComponent<Window>();
            // Rebuilds the page list so the next block's pages appear, then checks app rating with
            // the zero-based block index.
            window.Close += () =>
            {
                SetPageSettings();
                UpdatePages();
                ShowRateAppWindowBlock(blockIndex);
            };
            
            // When every slot in config has its sticker, the album-complete window opens on top of
            // the block reward.
            if (_config.GetSlots().All(slot => AlbumParams.HasStickerAlbum(slot.Id)))
            {
                UiController.ShowWindow(_prefabAlbumCompleteWindow, new ShowParams {HidePreviousWindows = false, ChangeStateToEmpty = false});
            }
        }

        private void ShowRateAppWindowBlock(int blockIndex)
        {
            var condition = UserRating.AppRatingController.ShowCondition.AlbumBlock;
            AppRatingController.ShowRateAppWindow(condition, blockIndex);
        }
        
        private void ShowRateAppWindowPage()
        {
            var condition = UserRating.AppRatingController.ShowCondition.AlbumPage;
            AppRatingController.ShowRateAppWindow(condition, -1);
        }

        /// <summary>
        /// The counter badge is hidden at zero packs.
        /// </summary>
        private void SetPacksCount(int count)
        {
            if (count == 0)
            {
                _packCounter.SetActive(false);
                return;
            }
            
            _packCounter.SetActive(true);
            _textPackCount.text = count.ToString();
        }

        private void OnButtonCardDeckClick()
        {
            if (!_buttonsActive)
            {
                return;
            }
            
            ShowStickerStoreView();
        }

        /// <summary>
        /// With no packs the store opens instead. Otherwise the pack-opening window replaces the
        /// others. When it closes by itself, the album jumps to the first unfinished page, and
        /// closing it clears the new-sticker flag.
        /// </summary>
        private void OnButtonStickerPackClick()
        {
            if (!_buttonsActive)
            {
                return;
            }

            if (AlbumParams.StickerPackCount == 0)
            {
                ShowStickerStoreView();
            }
            else
            {
                var view = UiController.ShowWindow<GetStickerPackView>(_prefabGetStickerWindow, new ShowParams {HidePreviousWindows = true});
                view.OnAutomaticClose = () =>
                {
                    var setting = _pageSettings.FirstOrDefault(s =>   !s.IsRewardPage && !AlbumParams.IsPageComplete(s.Page));
                    var pageIndex = setting == null ? 0 : _pageSettings.IndexOf(setting);
                    SelectPageAt(pageIndex);
                };
                view.GetComponent<Window>().Close += SetStickersSeen;
            }
        }

        private void ShowStickerStoreView()
        {
            var storeWindow = UiController.ShowWindow<Window>(_prefabStickerStoreWindow);
            storeWindow.Close += SetStickersSeen;
        }
        
        /// <summary>
        /// Ignored while a sticker is being dragged. Picking a page in the contents window jumps
        /// the album there.
        /// </summary>
        private void OnButtonContentsClick()
        {
            if (!_buttonsActive || _selectedHandSticker != null)
            {
                return;
            }

            var contentsView = UiController.ShowWindow(_prefabContentsWindow).GetComponent<ContentsView>();
            contentsView.Init(SelectedPageIndex);
            contentsView.SelectPageInAlbum += SelectPageAt;
        }
        
        /// <summary>
        /// Only previews the reward, since the money is paid when the page is completed.
        /// </summary>
        private void OnButtonRewardClick(Page page)
        {
            if (!_buttonsActive || _selectedHandSticker != null)
            {
                return;
            }
            
            var preshowView = UiController.ShowWindow<PageRewardPreshowView>(_prefabPageRewardPreshowWindow, new ShowParams
            {
                HidePreviousWindows = false
            });
            preshowView.Init(page.RewardMoney, page.Currency);
        }
        
        /// <summary>
        /// Selecting the current page does nothing. Otherwise all three pages are reloaded around
        /// the new index.
        /// </summary>
        private void SelectPageAt(int index)
        {
            if (SelectedPageIndex == index)
            {
                return;
            }
            
            SelectedPageIndex = index;
            UpdatePages();
            SetDeckHandStickersActive();
            CheckIfCanMoveStickers();
        }
        
        private void SetStickersSeen()
        {
            AlbumParams.HasNewStickers = false;
        }

        private void HideWindow()
        {
            GetComponent<Window>().Hide();
        }

        public void PlaySound(Sound sound)
        {
            sound.Play();
        }
    }
}
