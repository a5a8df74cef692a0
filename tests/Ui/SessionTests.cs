/*
 * Replays a returning session: it opens in the playroom with no name editor, tutorial prompt or
 * movie, and with the voice toggle on. Switching the toggle off writes 0 under the VoiceToogle
 * key, and a restart shows it still off.
 */
using Controllers.Ui;
using Host;
using MyBear;
using MyBear.Enums;
using UnityEngine;
using Xunit;

namespace Tests.Ui
{
    // A session on a save past the tutorial: no movie and no tutorial, the playroom at once, and the voice toggle as left.
    public class SessionTests : PlayerTest
    {
        [Fact]
        public void AReturningPlayerStartsInThePlayroomWithTheVoiceToggleAsLeft()
        {
            // An empty arrange keeps the returning save as it is.
            var game = UiGame.Returning(s => { });
            Assert.Equal(EnviromentEnum.Playroom, UiGame.Find<EnvironmentStateController>("EnvironmentStateController").CurrentState);
            Assert.Null(GameObject.Find("UiController/EditName(Clone)"));
            Assert.Null(GameObject.Find("UiController/TutorialSkip(Clone)"));
            Assert.Null(GameObject.Find("Movie/PlayRoomMovie"));
            var toggle = UiGame.Find<ToggleWithClick>(UiGame.Hud + "VoiceToggle");
            Assert.True(toggle.isOn);

            game.Run("click " + UiGame.Hud + "VoiceToggle");
            Assert.Equal(0, PlayerPrefs.GetInt("VoiceToogle"));
            game.Run("quit");
            // A new host on the same data path restarts the game from the saved preferences.
            new GameHost(StandInHost.PersistentDataPath).PastSplash().Run("wait 3");
            Assert.False(UiGame.Find<ToggleWithClick>(UiGame.Hud + "VoiceToggle").isOn);
            Assert.Empty(StandInHost.Errors);
        }
    }
}
