using System;
using System.IO;
using Animation.Character;
using Controllers.Ui;
using Host;
using MyBear.Audio;
using UnityEngine;
using Xunit;

namespace Tests.Media
{
    // Kesha listens through the microphone (a WAV file) and repeats what the player said.
    public class VoiceTests : MediaTest
    {
        private const string Toggle = "UiController/MainInterface(Clone)/VoiceToggle";

        private static bool Flag(string name)
        {
            // The animation handler is indexed by flag name and returns the flag's bool value.
            return GameObject.Find("Kesha").GetComponent<CharacterAnimationController>().Handler[name];
        }

        private static AudioSource Output { get { return Find<AudioSource>("VoiceListener/audioSourceOutput"); } }

        private static float Loudness(AudioSource source)
        {
            // Takes the root mean square of 1024 output samples from channel 0. A repeat of the
            // 0.3-amplitude tone at unchanged volume would give about 0.3/√2 ≈ 0.21, above the 0.1
            // threshold used below.
            var samples = new float[1024];
            source.GetOutputData(samples, 0);
            var sum = 0f;
            foreach (var s in samples) sum += s * s;
            return Mathf.Sqrt(sum / samples.Length);
        }

        private void Speak()
        {
            // Writes 1 s of silence, then 1.5 s of a 400 Hz tone at amplitude 0.3, then 8 s of
            // silence.
            StandInHost.MicrophoneWav = Wav((1f, 0f, 0f), (1.5f, 0.3f, 400f), (8f, 0f, 0f));
        }

        [Fact]
        public void KeshaListensToThePlayerAndRepeatsIt()
        {
            // The microphone file must be set before SavedGame starts the game that listens to it.
            Speak();
            SavedGame();
            Assert.True(Find<ToggleWithClick>(Toggle).isOn);
            Assert.True(Until(() => Flag("Listening")));
            Assert.False(Flag("Talking"));
            Assert.True(Until(() => Flag("Talking")));
            Assert.False(Flag("Listening"));
            Assert.True(Output.isPlaying);
            Game.Run("wait 0.5");
            Assert.True(Loudness(Output) > 0.1f);
            Assert.True(Until(() => Flag("StopTalking")));
            Assert.False(Output.isPlaying);
            Assert.Empty(StandInHost.Errors);
        }

        // The start's --mic names the file the microphone hears: Kesha is talking three seconds after the splash video.
        [Fact]
        public void TheStartHearsTheMicrophoneFileItIsGiven()
        {
            // The test game is quit before Program.Main starts its own game on the same data
            // folder.
            SavedGame().Run("quit");
            var script = DataFile("commands.txt");
            // The script waits 6.2 s and then asks whether the output source is playing. The
            // call's result is what the program prints.
            File.WriteAllText(script, "wait 6.2\ncall VoiceListener/audioSourceOutput AudioSource.get_isPlaying\n");
            var output = new StringWriter();
            var console = Console.Out;
            // Console output is captured so the printed result can be checked, and the previous
            // writer is restored in the finally block.
            Console.SetOut(output);
            try { Program.Main(new[] { script, "--data", StandInHost.PersistentDataPath, "--mic", Wav((1f, 0f, 0f), (1.5f, 0.3f, 400f), (8f, 0f, 0f)) }); }
            finally { Console.SetOut(console); }
            Assert.EndsWith("True", output.ToString());
        }

        [Fact]
        public void KeshaDoesNotListenToQuietOrHighSounds()
        {
            // Trace: 1.5 s of 400 Hz at amplitude 0.01 is too quiet, and 1.5 s of 4000 Hz at 0.3
            // is too high. Neither starts listening within 6 s.
            StandInHost.MicrophoneWav = Wav((1f, 0f, 0f), (1.5f, 0.01f, 400f), (1f, 0f, 0f), (1.5f, 0.3f, 4000f), (8f, 0f, 0f));
            SavedGame();
            Assert.False(Until(() => Flag("Listening"), 6f));
        }

        [Fact]
        public void TheVoiceToggleStopsTheListeningAndIsRememberedNextTime()
        {
            Speak();
            SavedGame();
            Game.Run("click " + Toggle);
            Assert.False(Find<ToggleWithClick>(Toggle).isOn);
            Assert.False(Until(() => Flag("Listening"), 6f));
            // Turning the toggle off stores 0 under VoiceToogle, the same key MovieTests sets
            // before a start.
            Assert.Equal(0, PlayerPrefs.GetInt("VoiceToogle"));
            Game.Run("quit");

            // A new game on the same data reads the stored value and starts with the toggle off.
            NewGame().Run("frames 60");
            Assert.False(Find<ToggleWithClick>(Toggle).isOn);
        }

        [Fact]
        public void APauseOrAnOpenWindowCutsKeshaOff()
        {
            Speak();
            SavedGame();
            Assert.True(Until(() => Flag("Talking")));
            // The pause stops the output and clears Talking at once, without waiting frames.
            Game.Run("pause");
            Assert.False(Output.isPlaying);
            Assert.False(Flag("Talking"));

            Game.Run("resume");
            Assert.True(Until(() => Flag("Listening")));
            // Opening the upgrade window clears Listening and sets Reset_listening, and no reply
            // follows within 3 s.
            Game.Run("click UpgradeButton");
            Assert.False(Flag("Listening"));
            Assert.True(Flag("Reset_listening"));
            Assert.False(Until(() => Flag("Talking"), 3f));
        }

        // The recorder lets the microphone go while the app is paused and takes it again on resume: it hears the player anew.
        [Fact]
        public void TheRecorderHearsTheMicrophoneAgainAfterAPause()
        {
            Speak();
            var go = new GameObject("Recorder");
            // The object starts inactive, so the recorder's Awake and OnEnable wait until its
            // player field is set, recognition is turned on and the handler is subscribed.
            go.SetActive(false);
            go.AddComponent<AudioSource>();
            var recorder = go.AddComponent<AudioRecorder>();
            typeof(AudioRecorder).GetField("_audioPlayer", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .SetValue(recorder, new GameObject("Player").AddComponent<AudioSource>());
            recorder.ToggleVoiceRecognition(true);
            var heard = 0;
            recorder.StartedListening += () => heard++;
            go.SetActive(true);
            Assert.True(Until(() => heard == 1));
            // Lets the first hearing run on before the pause.
            StandInHost.Wait(5);

            StandInHost.Pause();
            StandInHost.Resume();
            // A count of 2 means the same microphone file was heard again after the resume.
            Assert.True(Until(() => heard == 2));
        }
    }
}
