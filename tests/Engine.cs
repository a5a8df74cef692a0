using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    // Each test starts a fresh player: no objects, scenes or saved prefs; the game's resources are there from the start.
    public abstract class PlayerTest
    {
        protected PlayerTest()
        {
            StandInHost.Reset();
            StandInHost.ResourcesFolder = System.IO.Path.Combine(System.AppContext.BaseDirectory, "Assets", "Resources");
            StandInHost.PersistentDataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "mybear-tests", System.Environment.ProcessId.ToString(), GetType().Name);
            if (System.IO.Directory.Exists(StandInHost.PersistentDataPath))
                System.IO.Directory.Delete(StandInHost.PersistentDataPath, true);
        }
    }
}
