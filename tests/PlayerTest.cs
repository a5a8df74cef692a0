using System.Collections;
using System.Linq;
using System.Reflection;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    // Each test starts a fresh player: no objects, scenes or saved prefs, and the game's static fields reset (lists
    // emptied, other fields back to their defaults). Readonly static fields and the compiler's own (lambda caches, the
    // fields behind static auto-properties) are left as they are.
    public abstract class PlayerTest
    {
        protected PlayerTest()
        {
            StandInHost.Reset();
            // The player's build holds its resources (the localization table) before any save is made, as the host loads them.
            StandInHost.ResourcesFolder = System.IO.Path.Combine(System.AppContext.BaseDirectory, "Assets", "Resources");
            // The host's microphone file is a setting of the machine, kept across players (GameHost resets the player).
            StandInHost.MicrophoneWav = null;
            foreach (var field in typeof(MyBear.Game.GameDependency).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition)
                .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(f => !f.IsLiteral && !f.IsInitOnly && !f.Name.Contains("<")))
            {
                if (field.GetValue(null) is IList list) list.Clear();
                else field.SetValue(null, field.FieldType.IsValueType ? System.Activator.CreateInstance(field.FieldType) : null);
            }
            var data = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "mybear-tests", System.Environment.ProcessId.ToString(), GetType().Name);
            if (System.IO.Directory.Exists(data)) System.IO.Directory.Delete(data, true);
            StandInHost.PersistentDataPath = data;
        }
    }

    // The host opens on the splash video, whose end loads the start scene: the tests' games begin there.
    public static class Splash
    {
        public static GameHost PastSplash(this GameHost game)
        {
            for (var i = 0; i < 300 && !StandInHost.LoadedScenes.Contains("_Start"); i++) game.Run("frames 1");
            return game;
        }
    }
}
