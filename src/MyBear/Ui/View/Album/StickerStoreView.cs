/*
 * Runs the album sticker store: one single-sticker offer on a repeating timer and several
 * sticker-pack offers, all bought with hard currency. Start fills the slot views from AlbumConfig
 * and calls SetTimer, which moves AlbumParams.TimerEnd forward in whole steps of TimerDuration
 * hours. Each time the timer runs out, the single offer becomes available again and
 * AlbumStickerRandomizer picks a new sticker. Buying the single sticker hides the offer until the
 * next timeout and stores the sticker unless the album is complete. Buying packs adds to the pack
 * count in AlbumParams, and both purchases open a result window over the store and send a
 * Hard_Spend stat event.
 */
using System;
using System.Linq;
using DRARITEC.Generic.Extensions;
using DRARITEC.Unity.Extensions;
using MyBear.Album;
using MyBear.Config.Album;
using MyBear.GameState;
using MyBear.ItemViewers;
using MyBear.Spawner;
using MyBear.Stat;
using MyBear.Store;
using MyBear.Storer;
using MyBear.Ui;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.UI;

namespace MyBear.UI.View.Album
{
    public class StickerStoreView : SceneObject
    {
        [SerializeField]
        private GameObject _prefabGetStickerView;

        [Space]
        [SerializeField]
        private PurchaseSlotViewSingle _singleStickerView;
        [SerializeField]
        private PurchaseSlotViewPack[] _packViews;

        private PurchaseSlot _singleStickerSlot;
        /// <summary>
        /// Pack slots from config, matched to _packViews by index; config must supply at least as
        /// many slots as there are views.
        /// </summary>
        private PurchaseSlot[] _packSlots;

        [UnityDI.Dependency]
        public UiController UiController { get; set; }

        [UnityDI.Dependency]
        public ConfigProviderProxy ConfigProviderProxy { get; set; }

        [UnityDI.Dependency]
        public BaseStoreController StoreController { get; set; }

        [UnityDI.Dependency]
        public GameStateProvider GameStateProvider { get; set; }

        [UnityDI.Dependency]
        public AlbumStickerRandomizer AlbumStickerRandomizer { get; set; }

        [UnityDI.Dependency]
        public ItemViewer ItemViewer { get; set; }

        [UnityDI.Dependency]
        public PrefabProviderProxy PrefabProviderProxy { get; set; }

        private AlbumParams AlbumParams { get { return GameStateProvider.GameState.AlbumParams; } }
        private AlbumConfig AlbumConfig { get { return ConfigProviderProxy.ConfigProvider.AlbumConfig; } }

        private void Start()
        {
            var config = AlbumConfig;
            _packSlots = config.PurchaseSlots;
            _singleStickerSlot = config.SingleStickerSlot;

            _singleStickerView.ButtonBuy.onClick.AddListener(OnButtonStickerClick);
            SetPriceAndDiscount(_singleStickerView, _singleStickerSlot);
            for (int i = 0; i < _packViews.Length; i++)
            {
                // Copied on each pass so each button's closure captures its own index.
                var index = i;
                var view = _packViews[i];
                var slot = _packSlots[i];
                view.ButtonBuy.onClick.AddListener(() => OnButtonStickerPackClick(index));
                view.TextPackCount.text = slot.StickerPackCount.ToString();
                // Shown sticker total is pack count times StickersInPackCount; for example, 3
                // packs × 5 per pack = 15.
                view.TextStickerCount.text = (slot.StickerPackCount*config.StickersInPackCount).ToString();
                SetPriceAndDiscount(view, slot);
            }

            if (AlbumParams.IsSingleStickerAvailable)
            {
                // If the player already owns the offered sticker, a new one is picked; otherwise
                // only its reward info is refreshed.
                if (AlbumParams.HasSticker(AlbumStickerRandomizer.SingleSticker))
                {
                    SetSingleSticker();
                }
                else
                {
                    SetStickerInfo();
                }
                // An available offer uses the left layout; an unavailable one shows the center
                // layout with its countdown.
                _singleStickerView.ChangeLeftCenter(false);
            }
            else
            {
                _singleStickerView.ChangeLeftCenter(true);
            }

            SetTimer(true);
        }

        private void SetPriceAndDiscount(BasePurchaseSlotView view, PurchaseSlot slot)
        {
            view.TextPrice.text = slot.Price.ToString();
            // The discount badge appears only when ShowDiscount is set and Discount is positive;
            // for example, 20 shows "20%".
            var hasDiscount = slot.ShowDiscount && slot.Discount > 0;
            view.DiscountObj.SetActive(hasDiscount);
            if (hasDiscount)
            {
                view.TextDiscount.text = slot.Discount + "%";
            }
        }

        private void SetTimer(bool onStart)
        {
            var timerEnd = AlbumParams.TimerEnd;
            var hours = AlbumConfig.TimerDuration;
            var duration = TimeSpan.FromHours(hours);
            var now = DateTime.UtcNow;
            // A default TimerEnd means no timer was stored yet: the first cycle ends one duration
            // from now and a first single sticker is picked.
            if (timerEnd == default(DateTime))
            {
                timerEnd = now + duration;
                SetSingleSticker();
            }
            // A timer that has run out makes the offer available and moves forward by whole
            // durations past now. With TimerDuration 24 and TimerEnd 30 hours ago, count =
            // ceil(30/24) = 2, so TimerEnd moves 48 hours on and ends 18 hours from now.
            if (timerEnd <= now)
            {
                AlbumParams.IsSingleStickerAvailable = true;
                // At start the layout is already set by Start; later calls come from the timer
                // callback and switch to the buy layout.
                if (!onStart)
                {
                    _singleStickerView.ChangeLeftCenter(false);
                }
                var delta = now - timerEnd;
                var count = Math.Ceiling(delta.TotalHours/hours);
                timerEnd += TimeSpan.FromHours(hours*count);
                SetSingleSticker();
            }
            // Init runs after any layout change so TimerView gives the current layout's timer; its
            // callback calls SetTimer(false) again when the countdown ends, and the end time is
            // saved back to AlbumParams.
            _singleStickerView.TimerView.Init(timerEnd, (float) duration.TotalSeconds, () => SetTimer(false));
            AlbumParams.TimerEnd = timerEnd;
        }

        private void SetSingleSticker()
        {
            AlbumStickerRandomizer.SetSpecialSlotSingleSticker();
            SetStickerInfo();
        }

        private void SetStickerInfo()
        {
            // First throws if no image contains the current single sticker id.
            var image = AlbumConfig.GetImages().First(i => i.Slots.Any(s => s.Id == AlbumStickerRandomizer.SingleSticker));
            // The reward name shows only when the image has a reward item and exactly one of its
            // slots is not owned yet; for example, 3 of 4 stickers owned.
            if (image.RewardItem.IsNotEmpty() && image.Slots.Count(s => AlbumParams.HasSticker(s.Id)) == image.Slots.Count - 1)
            {
                _singleStickerView.TextReward.gameObject.SetActive(true);
                _singleStickerView.TextReward.text = ItemViewer.GetItemName(ItemViewer.GetItem(image.RewardItem));
            }
            else
            {
                _singleStickerView.TextReward.gameObject.SetActive(false);
            }
        }

        private void OnButtonStickerClick()
        {
            // The single offer can only be bought while IsSingleStickerAvailable is set, and its
            // price is charged in hard currency.
            if(AlbumParams.IsSingleStickerAvailable && StoreController.DefaultStore.Buy(new Purchase(_singleStickerSlot.Price, Currencies.Hard), OnSingleStickerBought).Succed)
            {
                OnSingleStickerBought();
            }
        }

        private void OnButtonStickerPackClick(int index)
        {
            if (StoreController.DefaultStore.Buy(new Purchase(_packSlots[index].Price, Currencies.Hard), () => OnStickerPacksBought(index)).Succed)
            {
                OnStickerPacksBought(index);
            }
        }

        private void OnSingleStickerBought()
        {
            AlbumParams.IsSingleStickerAvailable = false;
            // The layout switches before SetTimer so the countdown is set up on the center timer;
            // TimerEnd is still in the future here, so SetTimer only restarts the countdown
            // display.
            _singleStickerView.ChangeLeftCenter(true, AlbumConfig.TimerFadingDuration);
            SetTimer(false);

            var id = AlbumStickerRandomizer.SingleSticker;

            // Once the album is complete the sticker is not stored, but the window still shows it.
            if (!AlbumStickerRandomizer.IsAlbumComplete())
            {
                AlbumParams.AddNewSticker(id);
            }
            var getStickerView = UiController.ShowWindow<GetStickerView>(_prefabGetStickerView, new ShowParams { HidePreviousWindows = false });
            getStickerView.Init(id);

            StatSender.SendEvent(GameEvents.Hard_Spend, new StatEvent(_singleStickerSlot.EventName));
        }

        private void OnStickerPacksBought(int index)
        {
            AlbumParams.AddStickerPacks(_packSlots[index].StickerPackCount);
            ShowStickerPackBoughtWindow(index);

            StatSender.SendEvent(GameEvents.Hard_Spend, new StatEvent(_packSlots[index].EventName));
        }

        private void ShowStickerPackBoughtWindow(int index)
        {
            var stickerPackBoughtView = UiController.ShowWindow<StickerPackBoughtView>(PrefabProviderProxy.PrefabProvider.StickerPackBoughtView, new ShowParams { HidePreviousWindows = false });
            var packView = _packViews[index];
            stickerPackBoughtView.Image.sprite = packView.Image.sprite;
            stickerPackBoughtView.TextNumber.text = packView.TextPackCount.text;
            stickerPackBoughtView.TextName.text = packView.TextName.text;
            // Closing the pack window also hides this store window.
            stickerPackBoughtView.GetComponent<Ui.Interfaces.IWindow>().Close += () => GetComponent<Ui.Interfaces.IWindow>().Hide();
        }
    }
}
