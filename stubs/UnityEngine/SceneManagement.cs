// Stand-in for UnityEngine.SceneManagement and AsyncOperation (Unity engine): scenes are built by builders the host registers.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }

        public float progress { get; internal set; }

        public event Action<AsyncOperation> completed;

        internal void Complete()
        {
            progress = 1f;
            isDone = true;
            completed?.Invoke(this);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal readonly SceneData data;

        internal Scene(SceneData data) { this.data = data; }

        public string name { get { return data != null ? data.name : null; } }
    }

    public static class SceneManager
    {
        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        private static readonly List<Action> _pending = new List<Action>();

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        // Loads in the next frame, as Unity does.
        public static void LoadScene(string sceneName) { LoadSceneAsync(sceneName, LoadSceneMode.Single); }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (!builders.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            // Progress is 0.9 at once and jumps to 1 when the queued load runs in the next frame.
            // In Unity it climbs from 0 while the scene loads.
            var op = new AsyncOperation { progress = 0.9f };
            _pending.Add(() =>
            {
                Load(sceneName, mode);
                op.Complete();
            });
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            var scene = Engine.scenes.FirstOrDefault(s => s.name == sceneName);
            if (scene == null) return null;
            var op = new AsyncOperation();
            _pending.Add(() =>
            {
                Engine.UnloadScene(scene);
                op.Complete();
            });
            return op;
        }

        internal static void Load(string sceneName, LoadSceneMode mode)
        {
            var scene = Engine.BuildScene(sceneName, builders[sceneName], mode == LoadSceneMode.Additive);
            if (sceneLoaded == null) return;
            foreach (UnityAction<Scene, LoadSceneMode> handler in sceneLoaded.GetInvocationList())
                Engine.Safe(() => handler(new Scene(scene), mode));
        }

        internal static void ProcessPending()
        {
            var list = _pending.ToList();
            _pending.Clear();
            foreach (var a in list) a();
        }

        internal static void Reset()
        {
            builders.Clear();
            _pending.Clear();
            sceneLoaded = null;
        }
    }
}
