// Stand-in for the Unity player loop (Unity engine): scenes, component lifecycle, frames and destruction.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal sealed class SceneData
    {
        internal readonly string name;
        internal readonly List<GameObject> roots = new List<GameObject>();
        internal bool isLoaded = true;

        internal SceneData(string name) { this.name = name; }
    }

    internal static class Engine
    {
        internal static readonly List<SceneData> scenes = new List<SceneData>();
        internal static SceneData activeScene, dontDestroyScene;
        private static readonly List<Component> _all = new List<Component>();
        private static readonly List<KeyValuePair<Object, float>> _destroyQueue = new List<KeyValuePair<Object, float>>();
        private static int _deferDepth;
        private static readonly List<GameObject> _deferred = new List<GameObject>();
        private static float _fixedAccumulator;

        internal static event Action UpdateTick, EndOfFrameTick;

        internal static SceneData ActiveScene
        {
            get
            {
                // Unity always has a loaded scene, but this stub makes an empty one named
                // "Untitled" the first time code asks for the active scene and none is set.
                if (activeScene == null)
                {
                    activeScene = new SceneData("Untitled");
                    scenes.Add(activeScene);
                }
                return activeScene;
            }
        }

        // ---- hierarchy and scenes ----

        internal static IEnumerable<GameObject> Roots()
        {
            var list = scenes.ToList();
            if (dontDestroyScene != null) list.Add(dontDestroyScene);
            return list.SelectMany(s => s.roots.ToList());
        }

        internal static void AddRoot(GameObject go)
        {
            if (go.isAsset) return;
            var scene = go.sceneData ?? ActiveScene;
            go.sceneData = scene;
            if (!scene.roots.Contains(go)) scene.roots.Add(go);
        }

        internal static void RemoveRoot(GameObject go)
        {
            if (go.sceneData != null) go.sceneData.roots.Remove(go);
            go.sceneData = null;
        }

        internal static int RootIndex(GameObject go) { return go.sceneData != null ? go.sceneData.roots.IndexOf(go) : 0; }

        internal static void MarkAsset(GameObject go)
        {
            RemoveRoot(go);
            foreach (var g in GameObject.Hierarchy(go, true)) g.isAsset = true;
        }

        internal static void MoveToDontDestroyOnLoad(GameObject root)
        {
            if (root.isAsset) return;
            if (dontDestroyScene == null) dontDestroyScene = new SceneData("DontDestroyOnLoad");
            RemoveRoot(root);
            root.sceneData = dontDestroyScene;
            dontDestroyScene.roots.Add(root);
        }

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            return Roots().SelectMany(r => GameObject.Hierarchy(r, false))
                .SelectMany(g => type == typeof(GameObject) ? new Object[] { g } : g.components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).Cast<Object>())
                .ToList();
        }

        // ---- components and lifecycle ----

        internal static Component AddComponentInternal(GameObject go, Type type)
        {
            // A destroyed GameObject gives null here with no message, unlike Unity, where calling
            // AddComponent on a destroyed GameObject throws a MissingReferenceException.
            if (go == null || go.destroyed) return null;
            if (type.IsAbstract || type.IsInterface || !typeof(Component).IsAssignableFrom(type))
            {
                Debug.LogError("AddComponent: '" + type.Name + "' is not a component that can be added");
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(type) && go.components.Count > 0)
                return ReplaceTransform(go, type);
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (go.GetComponent(require.type) == null) AddComponentInternal(go, require.type);
            var c = (Component)Activator.CreateInstance(type, true);
            c.owner = go;
            SerializedFields.FillDefaults(c);
            go.components.Add(c);
            _all.Add(c);
            Refresh(go);
            return c;
        }

        // A RectTransform takes the place of the plain Transform, keeping its hierarchy and local values.
        private static Component ReplaceTransform(GameObject go, Type type)
        {
            var old = go.transform;
            if (type.IsInstanceOfType(old)) return old;
            var t = (Transform)Activator.CreateInstance(type, true);
            t.owner = go;
            t.m_LocalPosition = old.m_LocalPosition;
            t.m_LocalRotation = old.m_LocalRotation;
            t.m_LocalScale = old.m_LocalScale;
            t.parentTransform = old.parentTransform;
            if (old.parentTransform != null) old.parentTransform.children[old.parentTransform.children.IndexOf(old)] = t;
            foreach (var child in old.children) { child.parentTransform = t; t.children.Add(child); }
            go.components[0] = t;
            old.destroyed = true;
            return t;
        }

        internal static void RegisterClone(Component c) { _all.Add(c); }

        internal static void BeginDefer() { _deferDepth++; }

        internal static void EndDefer()
        {
            if (--_deferDepth > 0) return;
            var list = _deferred.ToList();
            _deferred.Clear();
            foreach (var go in list) Refresh(go);
        }

        // Brings the components of go and its children in line with their active and enabled state:
        // Awake on first activation, OnEnable/OnDisable on changes, and a pending Start.
        internal static void Refresh(GameObject go)
        {
            if (go == null || go.destroyed || go.isAsset) return;
            if (_deferDepth > 0)
            {
                if (!_deferred.Contains(go)) _deferred.Add(go);
                return;
            }
            foreach (var g in GameObject.Hierarchy(go, true).ToList())
            {
                foreach (var c in g.components.ToList())
                {
                    if (c.destroyed || g.destroyed) continue;
                    bool active = g.activeInHierarchy;
                    if (active && !c.awoken)
                    {
                        c.awoken = true;
                        Send(c, Message.Awake, null);
                        if (c.destroyed || g.destroyed) continue;
                        active = g.activeInHierarchy;
                    }
                    bool shouldRun = active && c.IsEnabled;
                    if (shouldRun && !c.enabledState)
                    {
                        c.enabledState = true;
                        Send(c, Message.OnEnable, null);
                        if (!c.started) c.startPending = true;
                    }
                    else if (!shouldRun && c.enabledState)
                    {
                        c.enabledState = false;
                        Send(c, Message.OnDisable, null);
                    }
                    if (!active && c is MonoBehaviour mb) Coroutines.Stop(mb, r => true);
                }
            }
        }

        internal static void Send(Component c, Message message, object argument)
        {
            try
            {
                c.Receive(message, argument);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        private static List<Component> Live()
        {
            _all.RemoveAll(c => c.destroyed);
            return _all.ToList();
        }

        private static void RunStarts()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                var pending = Live().Where(c => c.startPending && c.enabledState).ToList();
                if (pending.Count == 0) return;
                foreach (var c in pending)
                {
                    if (c.destroyed || !c.enabledState || c.started) continue;
                    c.startPending = false;
                    c.started = true;
                    Send(c, Message.Start, null);
                }
            }
        }

        private static void Broadcast(Message message, object argument = null)
        {
            foreach (var c in Live())
                if (!c.destroyed && c.enabledState && c.started) Send(c, message, argument);
        }

        // ---- frames ----

        internal static void Frame(float dt)
        {
            Time.unscaledDeltaTime = dt;
            // Time.deltaTime is the raw dt here, unlike Unity, which multiplies it by
            // Time.timeScale and caps it at Time.maximumDeltaTime. So a timeScale of zero stops
            // neither Time.time nor the fixed steps below.
            Time.deltaTime = dt;
            Time.unscaledTime += dt;
            Time.time += Time.deltaTime;
            Time.frameCount++;
            SceneManager.ProcessPending();
            RunStarts();
            _fixedAccumulator += Time.deltaTime;
            var frameDelta = Time.deltaTime;
            // Unity caps the time fed to the fixed steps in one frame by Time.maximumDeltaTime,
            // but this loop has no cap. One long frame with dt 1 and fixedDeltaTime 0.02 runs
            // about 50 FixedUpdate steps in a row.
            while (_fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0)
            {
                _fixedAccumulator -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Broadcast(Message.FixedUpdate);
                Triggers.Step();
                Coroutines.Resume(CoroutinePhase.FixedUpdate);
            }
            Time.deltaTime = frameDelta;
            Broadcast(Message.Update);
            Coroutines.Resume(CoroutinePhase.Update);
            Safe(UpdateTick);
            Broadcast(Message.LateUpdate);
            Coroutines.Resume(CoroutinePhase.EndOfFrame);
            Safe(EndOfFrameTick);
            ProcessDestroys();
            Input.EndFrame();
        }

        internal static void Safe(Action tick)
        {
            if (tick == null) return;
            foreach (Action a in tick.GetInvocationList())
            {
                try { a(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        internal static void ApplicationPause(bool paused)
        {
            if (paused) Broadcast(Message.OnApplicationFocus, false);
            Broadcast(Message.OnApplicationPause, paused);
            if (!paused) Broadcast(Message.OnApplicationFocus, true);
        }

        internal static void ApplicationQuit()
        {
            foreach (var c in Live())
                if (c.awoken && !c.destroyed) Send(c, Message.OnApplicationQuit, null);
            foreach (var root in Roots().ToList()) DestroyNow(root);
            PlayerPrefs.Save();
        }

        // ---- destruction ----

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            _destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        private static void ProcessDestroys()
        {
            var due = _destroyQueue.Where(p => p.Value <= Time.time).ToList();
            foreach (var p in due)
            {
                _destroyQueue.Remove(p);
                DestroyNow(p.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            if (obj is GameObject go)
            {
                foreach (var child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (var c in go.components.ToList()) DestroyComponent(c);
                go.destroyed = true;
                var parent = go.transform.parentTransform;
                if (parent != null) parent.children.Remove(go.transform);
                else RemoveRoot(go);
            }
            else if (obj is Transform t)
            {
                Debug.LogError("Destroying the transform component of '" + t.name + "' is not permitted");
            }
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.owner.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        private static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c.enabledState)
            {
                c.enabledState = false;
                Send(c, Message.OnDisable, null);
            }
            if (c is MonoBehaviour mb) Coroutines.Stop(mb, r => true);
            if (c.awoken) Send(c, Message.OnDestroy, null);
            c.destroyed = true;
        }

        // ---- scenes ----

        internal static SceneData BuildScene(string name, Action build, bool additive)
        {
            if (!additive)
            {
                foreach (var s in scenes.ToList()) UnloadScene(s);
            }
            var scene = new SceneData(name);
            scenes.Add(scene);
            var previous = activeScene;
            activeScene = scene;
            BeginDefer();
            try { build(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { EndDefer(); }
            if (additive && previous != null && previous.isLoaded) activeScene = previous;
            return scene;
        }

        internal static void UnloadScene(SceneData scene)
        {
            foreach (var root in scene.roots.ToList()) DestroyNow(root);
            scene.isLoaded = false;
            scenes.Remove(scene);
            if (activeScene == scene) activeScene = scenes.FirstOrDefault();
        }

        // Forgets every object, scene and timer: a fresh player, for the next start in the same process.
        internal static void Reset()
        {
            scenes.Clear();
            activeScene = dontDestroyScene = null;
            // The last player's objects are gone: the game's static references to them read as null, as after a restart.
            foreach (var c in _all) c.destroyed = c.owner.destroyed = true;
            _all.Clear();
            _destroyQueue.Clear();
            _deferred.Clear();
            _deferDepth = 0;
            _fixedAccumulator = 0;
            Triggers.Reset();
            UpdateTick = EndOfFrameTick = null;
            Coroutines.Reset();
            Time.Reset();
        }
    }

    // Finds a script's message methods by name, as Unity does, searching base classes too.
    internal static class Messages
    {
        private static readonly Dictionary<KeyValuePair<Type, Message>, MethodInfo> _cache = new Dictionary<KeyValuePair<Type, Message>, MethodInfo>();

        internal static MethodInfo Find(Type type, Message message)
        {
            var key = new KeyValuePair<Type, Message>(type, message);
            if (_cache.TryGetValue(key, out var found)) return found;
            MethodInfo method = null;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && method == null; t = t.BaseType)
                method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == message.ToString() && m.GetParameters().Length <= 1 && !m.IsGenericMethod);
            return _cache[key] = method;
        }
    }
}
