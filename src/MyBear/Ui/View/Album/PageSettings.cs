/*
 * Plain data for one album page: the page itself, whether it gives a reward, the reward id and the
 * reward background.
 */
using MyBear.Config.Album;
using UnityEngine;

namespace MyBear.UI.View.Album
{
    public class PageSettings
    {
        public Page Page;
        public bool IsRewardPage;
        public string RewardId;
        public Sprite RewardBackground;
    }
}
