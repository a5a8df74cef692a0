/*
 * Wires buttons to the game state's money: for both hard and soft currency, one button empties the
 * balance and two add 100 or 1000. It also subscribes to a list of reward buttons, so each click
 * spawns coins of that reward type and hides the enclosing debug view. OnDestroy removes those
 * subscriptions.
 */
namespace MyBear.UI.View.DebugV {
    using System.Collections.Generic;
    using Chests;
    using Controllers.Coins;
    using GameState;
    using JetBrains.Annotations;
    using MyBear.Store;
    using UnityDI;
    using UnityDI.SceneObjectBinding;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;
    using MyBear.UI.View.DebugV;

    public class MoneyDebugTab : SceneObject {
        [SerializeField] private Button _buttonSoft0, _buttonSoft100, _buttonSoft1000;
        [SerializeField] private Button _buttonHard0, _buttonHard100, _buttonHard1000;
        [SerializeField] private List<DebugInventoryRewardButton> _debugRewardButtons;

        private CoinsSpawner _coinsSpawner;
        private DebugView _view;

        [Dependency]
        public GameStateProvider GameStateProvider { get; set; }

        private void Start() {
            Money money = GameStateProvider.Money;

            _buttonHard0.onClick.AddListener(() => {
                int notEnoughMoney;
                // Subtracting the current balance brings it to zero, for example 350 minus 350;
                // the shortfall output is ignored.
                money.SubstractMoney(Currencies.Hard, money.GetMoneyVal(Currencies.Hard), out notEnoughMoney);
            });
            _buttonHard100.onClick.AddListener(() => { money.AddMoney(Currencies.Hard, 100); });
            _buttonHard1000.onClick.AddListener(() => { money.AddMoney(Currencies.Hard, 1000); });

            _buttonSoft0.onClick.AddListener(() => {
                int notEnoughMoney;
                money.SubstractMoney(Currencies.Soft, money.GetMoneyVal(Currencies.Soft), out notEnoughMoney);
            });
            _buttonSoft100.onClick.AddListener(() => { money.AddMoney(Currencies.Soft, 100); });
            _buttonSoft1000.onClick.AddListener(() => { money.AddMoney(Currencies.Soft, 1000); });

            _view = GetComponentInParent<DebugView>();
            _coinsSpawner = FindObjectOfType<CoinsSpawner>();

            foreach (var debugButton in _debugRewardButtons) {
                // The += reads the button's action and writes back a combined delegate, so the
                // button's default no-op stays in the chain.
                debugButton.SpawnDebugReward += OnSpawnDebugReward;
            }
        }

        private void OnSpawnDebugReward(global::Config.MyBearConfig.Coins.CoinsReward.Type rewardType) {
            // The spawner and the view come from scene lookups that can return null, so each is
            // checked.
            if (_coinsSpawner != null) {
                _coinsSpawner.SpawnCoins(rewardType);
            }

            if (_view != null) {
                _view.Hide();
            }
        }

        private void OnDestroy() {
            foreach (var debugButton in _debugRewardButtons) {
                // Removes this handler so the buttons stop calling into a destroyed tab.
                debugButton.SpawnDebugReward -= OnSpawnDebugReward;
            }
        }
    }
}
