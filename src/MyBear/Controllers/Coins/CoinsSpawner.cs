/*
 * Plays the coin sound and then spawns the configured number of coins one at a time, waiting
 * SpawnPause seconds between each. Coins appear around the place configured for the reward type,
 * alternating right and left of it by half the configured distance. Start must run before
 * SpawnCoins, because the config is read there.
 */
using System.Collections;
using System.Linq;
using Config.MyBearConfig;
using Config.MyBearConfig.Coins;
using DRARITEC.Audio;
using Rewards;
using MyBear.UI;
using UnityEngine;
using UnityDI;
using UnityDI.SceneObjectBinding;

namespace MyBear.Controllers.Coins
{
    public class CoinsSpawner : SceneObject, ISoundPlayer
    {
        [SerializeField] private Coin _coinPrefab;

        private CoinsConfig _config;
        
        [Dependency]
        public ConfigProviderProxy ConfigProviderProxy { get; set; }

        public void SpawnCoins(CoinsReward.Type rewardType)
        {
            PlaySound(Sound.SFX0070_Coins);
            StartCoroutine(Spawn(rewardType));
        }

        public void PlaySound(Sound sound)
        {
            sound.Play();
        }
        
        private void Start()
        {
            _config = ConfigProviderProxy.ConfigProvider.CoinsConfig;
        }

        private IEnumerator Spawn(CoinsReward.Type rewardType)
        {
            var shift = _config.Distance / 2f;
            
            for (int i = 0; i < _config.Amount; i++)
            {
                var realPos = GetPositionByRewardType(rewardType);

                // Even indices go right and odd indices go left. For example, with Distance 2 and
                // a place at x = 0, coins appear at x = 1, -1, 1, and so on.
                if (i % 2 == 0)
                {
                    realPos.x += shift;
                }
                else
                {
                    realPos.x -= shift;
                }
                
                var coin = Instantiate(_coinPrefab, realPos, Quaternion.identity);
                coin.Init(_config);
                yield return new WaitForSeconds(_config.SpawnPause);
            }
        }

        private Vector3 GetPositionByRewardType(CoinsReward.Type rewardType)
        {
            var reward = _config.Rewards.FirstOrDefault(x => x.RewardType == rewardType);
            
            // A reward type with no config entry spawns its coins around the world origin.
            if (reward != null)
                return reward.Place;

            return Vector3.zero;
        }
    }
}
