/*
 * Steps through the first frames of a start with the movie already marked seen, running single
 * frames until the start logo appears. It then checks the fader, the logo hint and slider, the
 * main interface, and the opening event sound as the logo gives way to the game.
 */
using Host;
using MyBear.UI.View;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Ui
{
    // The start: the fader covers the screen, the logo shows a hint and the load, then the game scene is uncovered.
    public class StartTests : PlayerTest
    {
        [Fact]
        public void TheFaderAndLogoCoverTheSceneLoadThenTheGameIsUncoveredWithASound()
        {
            PlayerPrefs.SetInt("Movie", 1);
            PlayerPrefs.Save();
            var game = new GameHost(StandInHost.PersistentDataPath).PastSplash();
            var fader = UiGame.Find<Image>("UiController/Fader");
            // Runs at most 60 single frames, stopping as soon as the logo exists.
            for (var i = 0; i < 60 && GameObject.Find("UiController/LogoRoot/StartLogo(Clone)") == null; i++)
                game.Run("frames 1");

            var logo = UiGame.Find<StartLogoView>("UiController/LogoRoot/StartLogo(Clone)");
            Assert.Equal("Stroke the bear to make him happy!", logo.Hint.text);
            Assert.Equal(1, fader.color.a);
            Assert.Null(GameObject.Find("UiController/MainInterface(Clone)"));
            // One frame later the load bar is full and the main interface exists, still without
            // the sound.
            game.Run("frames 1");
            Assert.Equal(1, logo.Slider.value);
            Assert.NotNull(GameObject.Find("UiController/MainInterface(Clone)"));
            Assert.DoesNotContain("SFX0001_Event", StandInHost.PlayedSounds);

            game.Run("wait 1");
            Assert.Null(GameObject.Find("UiController/LogoRoot/StartLogo(Clone)"));
            Assert.False(fader.gameObject.activeSelf);
            Assert.Equal(0, fader.color.a);
            // The event sound comes with the uncovering, after the fader has cleared.
            Assert.Contains("SFX0001_Event", StandInHost.PlayedSounds);
            Assert.Empty(StandInHost.Errors);
        }
    }
}
