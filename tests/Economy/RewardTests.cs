/*
 * Builds a Coin on a new object, using the game controller's coins config. It also instantiates
 * the animated soft view under UiController. Time is stepped with "wait" commands, and the test
 * reads alpha, position, rotation and the count text to check each animation's timing.
 */
using Config.MyBearConfig.Coins;
using MyBear.UI.View.Currency;
using Rewards;
using UnityEngine;
using Xunit;

namespace Tests.Economy
{
    // Rewards the game shows: the flying coin of the bathroom rewards and the soft counter of
    // the sticker-pack window.
    public class RewardTests : EconomyTest
    {
        [Fact]
        public void ACoinFliesUpFadingInAndOutThenIsGone()
        {
            Start();
            var config = Controller<MyBear.GameController>().ConfigProvider.ConfigProvider.CoinsConfig;
            var coin = new GameObject("Coin");
            // Coin works on its renderer's material, so the renderer and material are added before
            // Init.
            coin.AddComponent<MeshRenderer>().material = new Material();
            coin.AddComponent<Coin>().Init(config);
            var material = coin.GetComponentInChildren<MeshRenderer>().material;
            Assert.Equal(0, material.color.a);

            Game.Run("wait 0.5");
            // At 0.5 s the coin is fully opaque to two decimals and has risen between 0.5 and 2
            // units. By 1.1 s it has been destroyed.
            Assert.Equal(1, material.color.a, 2);
            Assert.InRange(coin.transform.position.y, 0.5f, 2f);
            Assert.NotEqual(Quaternion.identity, coin.transform.rotation);
            Game.Run("wait 0.6");
            // Unity's overloaded == makes a destroyed object equal null, so this checks that the
            // coin was destroyed.
            Assert.True(coin == null);
        }

        [Fact]
        public void TheSoftCounterFadesInCountsUpTheAddedSoftAndFadesOut()
        {
            Start();
            // The sticker-pack window puts the counter over itself and adds the soft each duplicate sticker gives.
            var view = Object.Instantiate(Controller<MyBear.GameController>().UiController.PrefabProviderProxy.PrefabProvider.AnimatedSoftView,
                GameObject.Find("UiController").transform);
            Game.Run("frames 1");
            var group = view.GetComponent<CanvasGroup>();
            Assert.Equal(0, group.alpha);
            // Before anything is added, the counter shows the wallet's current 50 soft.
            Assert.Equal("50", Text("AnimatedSoftView(Clone)/Count"));

            // Two additions of 20 and 10 add up, and the counter reaches 50 + 30 = 80.
            view.AddValue(20);
            view.AddValue(10);
            Game.Run("wait 0.3");
            Assert.Equal(1, group.alpha);
            Game.Run("wait 1");
            Assert.Equal("80", Text("AnimatedSoftView(Clone)/Count"));
            Game.Run("wait 1.5");
            Assert.Equal(0, group.alpha);
        }
    }
}
