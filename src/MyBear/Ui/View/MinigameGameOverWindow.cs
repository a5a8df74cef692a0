/*
 * Game-over offer of the minigames: the session goes on after a rewarded video or for hard currency; closing the
 * offer ends the session.
 */
using System;
using MyBear.Ads;
using MyBear.Store;
using MyBear.Storer;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.UI;

namespace MyBear.UI.View
{
    /// <summary>
    /// Offers to carry on a minigame after game over. Closing the window counts as a refusal and
    /// raises OnRefuse. A finished video or a hard-currency purchase goes through ContinueGame,
    /// which hides the window and raises OnContinue. HardPrice must be set before the hard button
    /// is pressed, or the purchase asks for 0.
    /// </summary>
    public class MinigameGameOverWindow : SceneObject
    {
        [SerializeField]
        Button _buttonVideo;

        [SerializeField]
        Button _buttonHard;

        [SerializeField]
        Text _textHardPrice;

        public event Action OnContinue = () => { };
        public event Action OnRefuse = () => { };

        [Dependency]
        public BaseStoreController BaseStoreController { get; set; }

        readonly IVideo _video = new MockVideoShow();
        int _hardPrice;

        public int HardPrice
        {
            set
            {
                _hardPrice = value;
                // N0 prints the price with group separators and no decimals, e.g. 1500 shows as
                // 1,500 under an English culture.
                _textHardPrice.text = value.ToString("N0");
            }
        }

        void Start()
        {
            GetComponent<Window>().Close += Refuse;

            _buttonVideo.onClick.AddListener(WatchVideo);
            _buttonHard.onClick.AddListener(PayHard);
        }

        void Refuse()
        {
            OnRefuse();
        }

        void WatchVideo()
        {
            _video.Succed += OnVideoSucceed;
            _video.ShowVideo();
        }

        void OnVideoSucceed(IAds ads)
        {
            // The handler removes itself so that a later video does not continue the game again
            // through it.
            _video.Succed -= OnVideoSucceed;
            ContinueGame();
        }

        void PayHard()
        {
            BaseStoreController.DefaultStore.Buy(new Purchase(_hardPrice, Currencies.Hard), ContinueGame, ContinueGame);
        }

        void ContinueGame()
        {
            var window = GetComponent<Window>();
            // Hide raises Close, so Refuse is taken off first; otherwise a continued game would
            // also report a refusal.
            window.Close -= Refuse;
            window.Hide();

            OnContinue();
        }
    }
}
