using System;
using System.IO;
using Host;
using MyBear.Character.Actions;
using MyBear.GameState;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace Tests.Media
{
    // Starts the game through the host on a fresh save or on one whose tutorial is complete and whose intro movie was
    // seen (written through the game's own serializer before the host starts); microphone input and the ad server are
    // files in the test's data folder.
    public abstract class MediaTest : PlayerTest
    {
        protected GameHost Game;

        protected string DataFile(string name)
        {
            Directory.CreateDirectory(StandInHost.PersistentDataPath);
            return Path.Combine(StandInHost.PersistentDataPath, name);
        }

        protected GameHost NewGame()
        {
            return Game = new GameHost(StandInHost.PersistentDataPath).PastSplash();
        }

        protected GameHost SavedGame(Action<GameState> arrange = null)
        {
            new SceneObjectBuilder().RegisterSingleton<ActionsHandler>();
            var provider = new GameStateProvider();
            provider.Init();
            provider.GameState.TuttorialComplete = true;
            provider.Name = "Teddy";
            arrange?.Invoke(provider.GameState);
            PlayerPrefsSerializer.Save(provider.GameState);
            PlayerPrefs.SetInt("Movie", 1);
            PlayerPrefs.Save();
            NewGame().Run("frames 60");
            return Game;
        }

        // Runs frames until the condition holds (true) or the game time runs out (false).
        protected bool Until(Func<bool> condition, float seconds = 10f)
        {
            var end = StandInHost.Time + seconds;
            while (!condition())
            {
                if (StandInHost.Time >= end) return false;
                StandInHost.Frame();
            }
            return true;
        }

        protected static T Find<T>(string path) where T : Component
        {
            return GameHost.Find(path).GetComponent<T>();
        }

        // The ad server's files (stubs/Servers/QuaroLor) in the data folder, with other frequency settings where given;
        // the game's ad system is pointed at it (its server setting) and re-reads it when the player comes back to the game.
        protected void AdServer(string frequency = null)
        {
            var folder = DataFile("adserver");
            Directory.CreateDirectory(folder);
            foreach (var file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Servers", "QuaroLor")))
                File.Copy(file, Path.Combine(folder, Path.GetFileName(file)), true);
            if (frequency != null) File.WriteAllText(Path.Combine(folder, "frequency.json"), frequency);
            typeof(QuaroLor.QuaroLorMain).GetField("_serverUrl", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .SetValue(QuaroLor.QuaroLorMain.Instance, new Uri(folder).AbsoluteUri);
            Game.Run("pause");
            Game.Run("resume");
            Game.Run("wait 1");
        }

        // A mono 16-bit 44.1 kHz WAV file: parts of silence or of a sine tone (seconds, amplitude, frequency).
        protected string Wav(params (float Seconds, float Amplitude, float Hz)[] parts)
        {
            const int rate = 44100;
            var samples = new MemoryStream();
            var w = new BinaryWriter(samples);
            foreach (var p in parts)
                for (int i = 0; i < (int)(p.Seconds * rate); i++)
                    w.Write((short)(p.Amplitude * short.MaxValue * Math.Sin(2 * Math.PI * p.Hz * i / rate)));
            var file = new MemoryStream();
            w = new BinaryWriter(file);
            w.Write("RIFF".ToCharArray()); w.Write(36 + (int)samples.Length); w.Write("WAVEfmt ".ToCharArray());
            w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(rate); w.Write(rate * 2); w.Write((short)2); w.Write((short)16);
            w.Write("data".ToCharArray()); w.Write((int)samples.Length); w.Write(samples.ToArray());
            var path = DataFile("microphone.wav");
            File.WriteAllBytes(path, file.ToArray());
            return path;
        }
    }
}
