/*
 * Tests of the new game's intro movie and of the replay kit controller. The movie test starts a
 * fresh game, whose PlayerPrefs carry no movie flag, and uses Until to wait for each movie stage
 * in turn. A second start on the same data then checks that the saved flag skips the movie. The
 * replay test mutes music, mixer and voice before the game starts, so that the preview-closed
 * handler can be seen switching them back on.
 */
using DarkTonic.MasterAudio;
using MyBear.Audio;
using MyBear.Controllers.Replay;
using UnityEngine;
using Xunit;
using AudioSettings = DRARITEC.Audio.AudioSettings;

namespace Tests.Media
{
    // The intro movie of a new game, and the replay kit (no recording API here; the preview's closing comes back).
    public class MovieTests : MediaTest
    {
        private const string MainInterface = "UiController/MainInterface(Clone)";

        /// <summary>
        /// Reads the live game state through the GameController's provider, so it only works while
        /// the host is running.
        /// </summary>
        private static MyBear.GameState.GameState State
        {
            get { return GameObject.Find("GameController").GetComponent<MyBear.GameController>().GameStateProvider.GameState; }
        }

        [Fact]
        public void TheIntroMoviePlaysOnceThenHandsOverToTheRoom()
        {
            NewGame();
            // A Unity object converts to false when it is null or destroyed, so Until waits here
            // for the object to exist.
            Assert.True(Until(() => GameObject.Find("Movie/RocketMovie")));
            Assert.Null(GameObject.Find(MainInterface));
            Assert.True(Until(() => GameObject.Find("Movie/Particles")));
            Assert.Null(GameObject.Find("Movie/RocketMovie"));
            Assert.NotNull(GameObject.Find("Movie/PlayRoomMovie"));
            Assert.True(Until(() => GameObject.Find(MainInterface)));
            Assert.Null(GameObject.Find("Movie/PlayRoomMovie"));
            Assert.True(State.MovieShown);
            // This is the same key that SavedGame sets, which is why saved-game tests start past
            // the movie.
            Assert.Equal(1, PlayerPrefs.GetInt("Movie"));
            Assert.Empty(StandInHost.Errors);
            Game.Run("quit");

            // The restart keeps the PlayerPrefs and the data folder, so it reads the flag written
            // by the first run.
            NewGame();
            // A false result means neither movie part appeared within 3 seconds of game time.
            Assert.False(Until(() => GameObject.Find("Movie/RocketMovie") || GameObject.Find("Movie/PlayRoomMovie"), 3f));
            Assert.NotNull(GameObject.Find(MainInterface));
        }

        [Fact]
        public void NoRecordingStartsAndTheClosedPreviewTurnsVoiceMusicAndSoundBackOn()
        {
            // These settings are made before SavedGame so that the game starts with music, mixer
            // and voice all off.
            PersistentAudioSettings.MusicMuted = true;
            PersistentAudioSettings.MixerMuted = true;
            PlayerPrefs.SetInt("VoiceToogle", 0);
            SavedGame();
            var voice = Find<SimpleVoiceListener>("VoiceListener");
            Assert.False(voice.EnableFromToggle);
            Game.Run("call ReplayKitController ReplayKitController.ToggleRecording");
            Assert.False(Find<ReplayKitController>("ReplayKitController").IsRecording);
            // The preview-closed handler is called with the argument "closed".
            Game.Run("call ReplayKitController ReplayKitController.OnPreviewClosed closed");
            Assert.True(voice.EnableFromToggle);
            Assert.True(AudioSettings.IsMusicOn() && AudioSettings.IsSoundOn());
        }
    }
}
