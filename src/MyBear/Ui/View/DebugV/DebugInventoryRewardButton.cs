/*
 * A button that passes its configured coin reward type to whatever action is assigned to
 * SpawnDebugReward when clicked. The default action does nothing, so clicks before anything is
 * assigned have no effect.
 */
namespace MyBear.UI.View.DebugV {
    using System;
    using global::Config.MyBearConfig.Coins;
    using UnityEngine;
    using UnityEngine.UI;

    [RequireComponent(typeof(Button))]
    public class DebugInventoryRewardButton : MonoBehaviour {
        [SerializeField] private CoinsReward.Type _rewardType;

        private Action<CoinsReward.Type> _spawnDebugReward = type => { };
        public Action<CoinsReward.Type> SpawnDebugReward {
            get {
                return _spawnDebugReward;
            }
            set {
                _spawnDebugReward = value;
            }
        }

        private void Start() {
            var button = GetComponent<Button>();
            button.onClick.AddListener(() => _spawnDebugReward(_rewardType));
        }
    }
}
