using System.IO;
using System.Linq;
using DarkTonic.MasterAudio;
using DRARITEC.Audio;
using UnityEngine;
using Xunit;

namespace Tests.Media
{
    // Sounds, music and the sound system, heard through the stand-in Master Audio's records.
    public class SoundTests : MediaTest
    {
        /// <summary>
        /// The group name used both for the played and playing lookups and for the group volume.
        /// </summary>
        private const string Engine = "SFX0080_RocketEngine";

        /// <summary>
        /// PlayingSounds holds what is playing now, while PlayedSounds is the whole history.
        /// </summary>
        private bool Playing(string sound) { return StandInHost.PlayingSounds.Contains(sound); }

        [Fact]
        public void TheGameSceneOpensWithItsEventSound()
        {
            SavedGame();
            Assert.Contains("SFX0001_Event", StandInHost.PlayedSounds);
            Assert.Empty(StandInHost.Errors);
        }

        [Fact]
        public void TheSoundSystemIsMadeAtTheStartAndOutlivesTheStartScene()
        {
            SavedGame();
            Assert.Contains("GameScene", StandInHost.LoadedScenes);
            // The start scene is no longer loaded, yet the MasterAudio clone made during it is
            // still the SafeInstance.
            Assert.DoesNotContain("_Start", StandInHost.LoadedScenes);
            Assert.Same(GameObject.Find("MasterAudio(Clone)").GetComponent<MasterAudio>(), MasterAudio.SafeInstance);
        }

        [Fact]
        public void TheRocketEngineFadesInWhileTheRocketLandsAndOutWhenItHasLanded()
        {
            NewGame();
            Assert.True(Until(() => Playing(Engine)));
            var start = StandInHost.SoundGroupVolume(Engine);
            Game.Run("wait 0.6");
            // Trace: the volume is below 0.5 when the engine starts and exactly 1 after 0.6 s, so
            // the fade-in ends within that time.
            Assert.True(start < 0.5f && StandInHost.SoundGroupVolume(Engine) == 1f);
            Assert.True(Until(() => !GameObject.Find("Movie/RocketMovie")));
            Game.Run("wait 0.6");
            // 0.6 s after the rocket movie closes, the group volume is 0.
            Assert.Equal(0f, StandInHost.SoundGroupVolume(Engine));
            // The engine was started only once, so the fade-out changed its volume without
            // replaying it.
            Assert.Equal(1, StandInHost.PlayedSounds.Count(s => s == Engine));
        }

        [Fact]
        public void TheIntroMoviePartsSoundWhileTheyAreShown()
        {
            NewGame();
            Assert.True(Until(() => GameObject.Find("Movie/RocketMovie")));
            Assert.True(Playing("SFX0088_Atmosphere"));
            Assert.DoesNotContain("SFX0078_Crash", StandInHost.PlayedSounds);
            Assert.True(Until(() => GameObject.Find("Movie/Particles")));
            Game.Run("frames 1");
            // One frame after the particles appear, the crash sound is playing.
            Assert.True(Playing("SFX0078_Crash"));
        }

        [Fact]
        public void TheMusicFadesOutAndBackIn()
        {
            SavedGame();
            Assert.Equal("Default", StandInHost.Playlist);
            // Calls FadeOut on the MusicController of the object named Music. The one-second wait
            // lets the fade finish before the volume is read.
            Game.Run("call Music MusicController.FadeOut");
            Game.Run("wait 1");
            Assert.Equal(0f, StandInHost.PlaylistVolume);
            Game.Run("call Music MusicController.FadeIn");
            Game.Run("wait 1");
            Assert.Equal(1f, StandInHost.PlaylistVolume);
        }

        [Fact]
        public void ThePlaylistSwitchesToAMinigamesPlaylist()
        {
            SavedGame();
            Game.Run("call PlaylistController PlayList.PlaylistSwitched Memory");
            Assert.Equal("Memory", StandInHost.Playlist);
        }

        [Fact]
        public void TheVolumeTogglesDuckTheMusicAndBringItBackAndStopEverything()
        {
            SavedGame();
            Game.Run("call Music VolumeController.ChandgeMusicVolume 0.5");
            Game.Run("wait 1");
            // Compared to three decimal places, since the volume may not land exactly on 0.5.
            Assert.Equal(0.5f, StandInHost.PlaylistVolume, 3);
            // The same call with the same value brings the volume back to 1, so it toggles the
            // ducking on and off rather than setting a level.
            Game.Run("call Music VolumeController.ChandgeMusicVolume 0.5");
            Game.Run("wait 1");
            Assert.Equal(1f, StandInHost.PlaylistVolume);
            Game.Run("call Music VolumeController.StopAllSound");
            // After StopAllSound no playlist is current.
            Assert.Null(StandInHost.Playlist);
        }

        [Fact]
        public void AClipPlayedAgainWhileItFadesOutPlaysOnAtFullVolume()
        {
            var player = new GameObject("Player").AddComponent<MyBear.Audio.AudioPlayer>();
            // A five-second mono clip at 44.1 kHz, long enough to still be playing after the 1.5 s
            // of waits.
            var clip = AudioClip.Create("Tap", 44100 * 5, 1, 44100, false);
            player.Play(clip);
            player.FadeOut(clip, 1f);
            StandInHost.Wait(0.5f);
            // Trace: the fade runs over 1 s and the clip is played again at 0.5 s. One second
            // later, past the fade's end, the source still plays at volume 1.
            player.Play(clip);
            StandInHost.Wait(1f);
            var source = player.GetComponent<AudioSource>();
            Assert.True(source.isPlaying);
            Assert.Equal(1f, source.volume);
        }

        // The sound list's source file is made with its folder; a name without a folder is made in the working folder.
        [Fact]
        public void AFileNamedWithoutAFolderIsMadeInTheWorkingFolder()
        {
            var folder = Directory.GetCurrentDirectory();
            // Changes the process's working folder to the data folder, so that a bare file name
            // resolves there.
            Directory.SetCurrentDirectory(Path.GetDirectoryName(DataFile("Sound.cs")));
            try
            {
                FileManager.CreateFile("Sound.cs");
                Assert.True(File.Exists(DataFile("Sound.cs")));
            }
            finally
            {
                // The working folder is restored even on failure, because it is process-wide and
                // other tests depend on it.
                Directory.SetCurrentDirectory(folder);
            }
        }

        [Fact]
        public void TheSoundEnumKeepsTheNumbersOfAFileWrittenWithOtherLineEndsAndTabs()
        {
            var file = Path.Combine(Directory.CreateDirectory(StandInHost.PersistentDataPath).FullName, "Sound.cs");
            // The existing enum file uses \n line ends and tab indents, with explicit numbers for
            // each member.
            File.WriteAllText(file, "namespace DRARITEC.Audio\n{\n\tpublic enum Sound\n\t{\n\t\tNone = -1,\n\t\tTap = 5,\n\t\tJump = 7\n\t};\n}");
            MasterAudio.GrabGroup("Tap", false);
            MasterAudio.GrabGroup("Jump", false);
            var builder = new GameObject("MasterAudio").AddComponent<MasterAudio>().gameObject.AddComponent<SoundBuilder>();
            // Points the builder at the test's enum file through its private path field.
            typeof(SoundBuilder).GetField("_fullPathName", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(builder, file);
            builder.BuildSoundsEnum();
            // Splitting on braces puts the enum body at index 2, after the namespace part and the
            // enum header. Its members split on commas and trimmed must read with no spaces around
            // the equals sign, with their numbers -1, 5 and 7 kept.
            Assert.Equal(new[] { "None=-1", "Tap=5", "Jump=7" }, File.ReadAllText(file).Split('{', '}')[2].Split(',').Select(m => m.Trim()));
        }
    }
}
