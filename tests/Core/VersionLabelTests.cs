/*
 * Starts the game and checks the version text shown by the UI controller's Version label.
 */
using UnityEngine.UI;
using Xunit;

namespace Tests.Core
{
    public class VersionLabelTests : PlayerTest
    {
        [Fact]
        public void TheLabelShowsTheShippedVersion()
        {
            Game.Start();
            Assert.Equal("v1.0.7", Game.Find<Text>("UiController/Version").text);
        }
    }
}
