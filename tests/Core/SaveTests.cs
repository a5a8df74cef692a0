/*
 * Works on GameStateProvider with no scene: Init gives a new game in the first test and, in the
 * second, loads what PlayerPrefsSerializer.Save wrote, checked as a round trip.
 */
using System;
using Config.MyBearConfig.Items.UpgardableItems;
using MyBear.Character.Actions;
using MyBear.GameState;
using MyBear.Store;
using UnityDI.SceneObjectBinding;
using Xunit;

namespace Tests.Core
{
    public class SaveTests : PlayerTest
    {
        /// <summary>
        /// xUnit builds the class anew for each test, so the ActionsHandler singleton is registered
        /// before every one; the game state's UpgradeParams is injected with it.
        /// </summary>
        public SaveTests()
        {
            var builder = new SceneObjectBuilder();
            builder.RegisterSingleton<ActionsHandler>();
        }

        [Fact]
        public void ANewGameStartsWithTheStartingWalletAndIsKeptForTheSession()
        {
            var provider = new GameStateProvider();
            provider.Init();
            var state = provider.GameState;
            // A second Init keeps the state it already has.
            provider.Init();

            Assert.Same(state, provider.GameState);
            Assert.Equal(50, provider.Money.GetMoneyVal(Currencies.Soft));
            Assert.Equal(10, provider.Money.GetMoneyVal(Currencies.Hard));
            Assert.Equal(4, state.UpgradeParams.UpgradeState.Count);
        }

        [Fact]
        public void ASavedGameLoadsWithItsItemsOfTheirOwnKind()
        {
            var provider = new GameStateProvider();
            provider.Init();
            // A fixed UTC time lets the loaded end time be compared exactly.
            var end = new DateTime(2026, 12, 18, 10, 0, 0, DateTimeKind.Utc);
            provider.GameState.UpgradeParams.TimeUpgrades.Add(new UpgradeItem { Id = "bed_2", Time = 60, UpgradeEndTime = end });
            // Items of two different classes, to check that each loads back as its own type.
            provider.GameState.UpgradeParams.AddAvailableItem(new CustomizationItem { Id = "rug_blue", Category = Categories.Rug_PlayRoom });
            provider.Money.AddMoney(Currencies.Soft, 25);
            provider.Name = "Teddy";
            PlayerPrefsSerializer.Save(provider.GameState);

            var loaded = new GameStateProvider();
            loaded.Init();

            var upgrade = Assert.IsType<UpgradeItem>(Assert.Single(loaded.GameState.UpgradeParams.TimeUpgrades));
            Assert.Equal(60, upgrade.Time);
            Assert.Equal(end, upgrade.UpgradeEndTime);
            Assert.True(loaded.GameState.UpgradeParams.AvailableItemsContains("rug_blue"));
            Assert.IsType<CustomizationItem>(Assert.Single(loaded.GameState.UpgradeParams.GetAvailableItemsOfCategory(Categories.Rug_PlayRoom)));
            // 75 is the starting 50 soft plus the 25 added before the save.
            Assert.Equal(75, loaded.Money.GetMoneyVal(Currencies.Soft));
            Assert.Equal("Teddy", loaded.Name);
        }
    }
}
