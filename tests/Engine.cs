using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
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
