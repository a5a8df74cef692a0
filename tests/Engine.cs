using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    // The game's resources (the localization table) are there from the start of the test run, as in the player.
    internal static class GameResources
    {
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Find()
        {
            StandInHost.ResourcesFolder = System.IO.Path.Combine(System.AppContext.BaseDirectory, "Assets", "Resources");
        }
    }

    // Each test starts a fresh player: no objects, scenes or saved prefs.
    public abstract class PlayerTest
    {
        protected PlayerTest()
        {
            StandInHost.Reset();
            StandInHost.PersistentDataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "mybear-tests", System.Environment.ProcessId.ToString(), GetType().Name);
            if (System.IO.Directory.Exists(StandInHost.PersistentDataPath))
                System.IO.Directory.Delete(StandInHost.PersistentDataPath, true);
        }
    }
}
