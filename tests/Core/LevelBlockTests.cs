using Assets.Scripts.Store;
using BlockHandler;
using MyBear.Store;
using MyBear.Upgrades;
using UnityEngine;
using Xunit;

namespace Tests.Core
{
    public class LevelBlockTests : PlayerTest
    {
        // An item of level 3 is locked at level 1; the level-block window sells it for its hard price plus the hard
        // value of levels 1..3 from the level table (0 + 5 + 10).
        [Fact]
        public void AnItemAboveThePlayersLevelIsLockedAndSoldForHardInTheLevelBlockWindow()
        {
            var game = Game.Start();
            var handler = Game.Find<EnviromentUpgradeController>("EnviromentUpgradeController").LevelBlockHandler;
            var item = new LevelInfo(3, new Purchase(7, Currencies.Hard));
            Assert.True(handler.LevelAvailable(new LevelInfo(1, item.Purchaseable)));
            Assert.False(handler.LevelAvailable(item));

            IPurchaseable bought = null;
            handler.SetLevelBlockView(item, p => bought = p);
            game.Run("click UiController/LevelBlock(Clone)/button");

            Assert.Equal(22, bought.Price);
            Assert.Equal(Currencies.Hard, bought.Currency);
            Assert.Null(GameObject.Find("UiController/LevelBlock(Clone)"));
            Assert.Empty(StandInHost.Errors);
        }
    }
}
