/*
 * Checks the upgrade popup on a saved game. Its title and upgrade button target the current room,
 * the playroom. Clicking Room1 changes the room to the bathroom, closes the popup and opens the
 * bathroom's upgrade window.
 */
using MyBear;
using MyBear.Enums;
using MyBear.UI.View;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Media
{
    // The room upgrade popup: the room the bear is in, its upgrade window, and the other rooms' upgrades.
    public class UpgradePopupTests : MediaTest
    {
        private const string Popup = "UiController/UpgradePopup(Clone)";

        [Fact]
        public void ThePopupShowsThisRoomAndLeadsToAnotherRoomsUpgrades()
        {
            SavedGame();
            Game.Run("click UpgradeButton");
            Assert.Equal("Playroom", Find<Text>(Popup + "/Text").text);
            // The NavigationButton's Window field holds the window it opens, checked by its object
            // name.
            Assert.Equal("PlayRoomUpgradeUi", Find<NavigationButton>(Popup + "/Upgrade").Window.name);
            Assert.Empty(StandInHost.Errors);
            Game.Run("click " + Popup + "/Room1");
            Assert.Equal(EnviromentEnum.Bathroom, Find<EnvironmentStateController>("EnvironmentStateController").CurrentState);
            Assert.Null(GameObject.Find(Popup));
            Assert.NotNull(GameObject.Find("UiController/BathroomUpgradeUi(Clone)"));
        }
    }
}
