// Stand-in only: what the host program calls to play the Unity player's part on the stand-in engine
// (run frames, register scene builders, set paths and device state, make prefabs and blank placeholders, pause and quit).
// Game code never calls it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class StandInHost
    {
        // Game time one frame lasts.
        public static float FrameTime { get; set; } = 1f / 30f;

        // Errors and exceptions logged since the last Reset.
        public static readonly List<string> Errors = new List<string>();

        static StandInHost()
        {
            Debug.Logged += (text, type) =>
            {
                if (type == LogType.Error || type == LogType.Exception || type == LogType.Assert) Errors.Add(text);
            };
        }

        public static float Time { get { return UnityEngine.Time.time; } }

        public static int FrameCount { get { return UnityEngine.Time.frameCount; } }

        public static void Frame() { Engine.Frame(FrameTime); }

        public static void Frames(int count)
        {
            for (int i = 0; i < count && !QuitRequested; i++) Frame();
        }

        // Runs frames until the given span of game time has passed; while the player is paused (a phone in the background)
        // it runs none and only moves the device clock forward.
        public static void Wait(float seconds)
        {
            if (_paused)
            {
                AdvanceClock(TimeSpan.FromSeconds(seconds));
                return;
            }
            var until = UnityEngine.Time.time + seconds - FrameTime / 2;
            while (UnityEngine.Time.time < until && !QuitRequested) Frame();
        }

        public static void RegisterScene(string name, Action build) { SceneManager.builders[name] = build; }

        // Builds a registered scene now (the player's first scene).
        public static void LoadScene(string name) { SceneManager.Load(name, LoadSceneMode.Single); }

        public static IEnumerable<GameObject> RootObjects { get { return Engine.Roots(); } }

        public static IEnumerable<string> LoadedScenes { get { return Engine.scenes.Select(s => s.name); } }

        public static string PersistentDataPath
        {
            get { return Application.persistentDataPath; }
            set { Application.persistentDataPath = value; PlayerPrefs.Reload(); UnbiasedTime.Restore(); }
        }

        public static string StreamingAssetsPath { get { return Application.streamingAssetsPath; } set { Application.streamingAssetsPath = value; } }

        public static string ResourcesFolder { get { return Resources.folder; } set { Resources.folder = value; } }

        public static SystemLanguage Language { get { return Application.systemLanguage; } set { Application.systemLanguage = value; } }

        public static NetworkReachability Reachability { get { return Application.internetReachability; } set { Application.internetReachability = value; } }

        public static void AddResource(string path, Object asset) { Resources.registered[path] = asset; }

        public static IList<string> OpenedUrls { get { return Application.openedUrls; } }

        public static bool QuitRequested { get { return Application.quitRequested; } }

        private static bool _paused;

        // Pausing and quitting keep the device clock's reading in the data folder (see UnbiasedTime).
        public static void Pause()
        {
            _paused = true;
            Engine.ApplicationPause(true);
            UnbiasedTime.Keep();
        }

        public static void Resume()
        {
            _paused = false;
            Engine.ApplicationPause(false);
        }

        // The player quits: OnApplicationQuit, every object destroyed, PlayerPrefs saved.
        public static void Quit()
        {
            Engine.ApplicationQuit();
            UnbiasedTime.Keep();
            Application.quitRequested = true;
        }

        // ---- input for the next frame ----

        public static void PressKey(KeyCode key) { Input.keysDown.Add(key); }

        public static void SetMouse(Vector2 position, bool down, bool up)
        {
            Input.mousePosition = position;
            Input.mouseDown[0] = down;
            Input.mouseUp[0] = up;
        }

        public static void SetTouch(int fingerId, Vector2 position, TouchPhase phase)
        {
            var index = Input.touches.FindIndex(t => t.fingerId == fingerId);
            var previous = index >= 0 ? Input.touches[index].position : position;
            var touch = new Touch { fingerId = fingerId, position = position, deltaPosition = position - previous, phase = phase };
            if (index >= 0) Input.touches[index] = touch;
            else Input.touches.Add(touch);
        }

        // ---- assets ----

        // A prefab: a GameObject outside every scene, which only its copies bring to life.
        public static GameObject NewPrefab(string name) { return new GameObject(name, false); }

        // Gives every engine-object reference that the data left empty (unless keepEmpty says the data set it so) a blank
        // placeholder: a child object carrying the engine component (or a plain child for a GameObject), or a blank asset
        // (sprite, clip, material...). References to the game's own scripts and assets stay empty, as in Unity.
        public static void FillPlaceholders(GameObject root, Func<object, string, bool> keepEmpty = null)
        {
            FillPlaceholders(root, 0, keepEmpty ?? ((o, f) => false));
        }

        private static void FillPlaceholders(GameObject root, int depth, Func<object, string, bool> keepEmpty)
        {
            foreach (var go in GameObject.Hierarchy(root, true).ToList())
                foreach (var c in go.components.ToList())
                    if (!(c is Transform)) FillFields(c, go, depth, 0, keepEmpty);
        }

        public static void FillPlaceholders(ScriptableObject asset, Func<object, string, bool> keepEmpty = null)
        {
            FillFields(asset, null, 0, 0, keepEmpty ?? ((o, f) => false));
        }

        private static void FillFields(object target, GameObject owner, int depth, int nesting, Func<object, string, bool> keepEmpty)
        {
            if (target == null || nesting > 3) return;
            foreach (var f in SerializedFields.Fields(target.GetType()))
            {
                var type = f.FieldType;
                var value = f.GetValue(target);
                if (keepEmpty(target, f.Name)) continue;
                if (typeof(Object).IsAssignableFrom(type))
                {
                    if (Object.IsNull((Object)value)) f.SetValue(target, Placeholder(type, f.Name, owner, depth, keepEmpty));
                }
                else if (value is IList list && !(value is string))
                {
                    var element = type.IsArray ? type.GetElementType() : type.IsGenericType ? type.GetGenericArguments()[0] : null;
                    if (element == null) continue;
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (typeof(Object).IsAssignableFrom(element))
                        {
                            if (Object.IsNull((Object)list[i])) list[i] = Placeholder(element, f.Name + i, owner, depth, keepEmpty);
                        }
                        else if (list[i] != null && element.IsClass) FillFields(list[i], owner, depth, nesting + 1, keepEmpty);
                    }
                }
                else if (value != null && type.IsClass && type.IsDefined(typeof(SerializableAttribute), false))
                    FillFields(value, owner, depth, nesting + 1, keepEmpty);
            }
        }

        private static Object Placeholder(Type type, string name, GameObject owner, int depth, Func<object, string, bool> keepEmpty)
        {
            if (type.Assembly != typeof(Object).Assembly || type.IsAbstract) return null;
            if (typeof(GameObject) == type || typeof(Component).IsAssignableFrom(type))
            {
                if (owner == null || depth > 2) return null;
                var child = new GameObject(name.TrimStart('_'));
                child.transform.SetParent(owner.transform, false);
                if (type == typeof(GameObject)) return child;
                var component = child.AddComponent(type);
                FillPlaceholders(child, depth + 1, keepEmpty);
                return component;
            }
            var asset = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type) : (Object)Activator.CreateInstance(type, true);
            asset.name = name.TrimStart('_');
            return asset;
        }

        // Forgets every object, scene, timer, input and registered scene: a fresh player in the same process.
        public static void Reset()
        {
            Engine.Reset();
            SceneManager.Reset();
            Input.keysDown.Clear();
            Input.touches.Clear();
            Resources.registered.Clear();
            Application.openedUrls.Clear();
            Application.quitRequested = false;
            _paused = false;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            PlayerPrefs.Reload();
            Random.generator = new System.Random(0);
            Errors.Clear();
            AndroidCalls.Clear();
            Microphone.current = null;
            AnalyticsEvents.Clear();
            DeniedPermissions.Clear();
            ResetHooks?.Invoke();
        }

        // Stand-in libraries forget their own state here on Reset.
        internal static event Action ResetHooks;
    }
}
