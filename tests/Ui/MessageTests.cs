/*
 * Shows the message that appears when the voice toggle is tapped without the needed permission. On
 * a new game the name editor is closed and the tutorial skipped first, and after a short wait the
 * toggle is tapped. The error window's text is then checked, the toggle must stay off, and its
 * close button must remove the window.
 */
using MyBear.UI.View;
using UnityEngine;
using Xunit;

namespace Tests.Ui
{
    public class MessageTests : PlayerTest
    {
        [Fact]
        public void TheVoiceToggleWithoutMicrophonePermissionTellsThePlayerWhy()
        {
            var game = UiGame.Start();
            StandInHost.DeniedPermissions.Add(AndroidPermission.CAMERA);
            game.Run("click UiController/EditName(Clone)/buttonClose");
            game.Run("click UiController/TutorialSkip(Clone)/Skip");
            game.Run("wait 1");
            game.Run("click " + UiGame.Hud + "VoiceToggle");

            var message = UiGame.Find<ErrorView>("UiController/ErrorWindow(Clone)");
            Assert.Equal("", message.Title.text);
            Assert.Equal("Your bear cannot hear you. Please allow the microphone in your device's settings.", message.Message.text);
            // The toggle is refused rather than switched on.
            Assert.False(UiGame.Find<Controllers.Ui.ToggleWithClick>(UiGame.Hud + "VoiceToggle").isOn);
            game.Run("click UiController/ErrorWindow(Clone)/buttonClose");
            Assert.Null(GameObject.Find("UiController/ErrorWindow(Clone)"));
            Assert.Empty(StandInHost.Errors);
        }
    }
}
