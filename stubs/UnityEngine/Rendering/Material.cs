// Stand-in for UnityEngine.Material and Shader (Unity engine): named shader properties kept as values, nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        // Floats, colours, textures and texture scale/offset, by property name.
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public Material() { }

        /// <summary>
        /// The shader argument is ignored here, so the new material starts with no properties set;
        /// in Unity the material uses that shader and takes its property defaults from it.
        /// </summary>
        public Material(Shader shader) { }

        public Material(Material source)
        {
            name = source.name;
            renderQueue = source.renderQueue;
            foreach (var p in source._values) _values[p.Key] = p.Value;
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

        public Texture mainTexture { get { return Get<Texture>("_MainTex", null); } set { _values["_MainTex"] = value; } }

        public int renderQueue { get; set; } = 2000;

        // Every shader has a main colour and texture; other properties exist once set.
        public bool HasProperty(string name) { return name == "_Color" || name == "_MainTex" || _values.ContainsKey(name); }

        public void SetFloat(string name, float value) { _values[name] = value; }

        public float GetFloat(string name) { return Get(name, 0f); }

        public void SetColor(string name, Color value) { _values[name] = value; }

        public Color GetColor(string name) { return Get(name, Color.white); }

        public void SetTextureScale(string name, Vector2 value) { _values[name + "/scale"] = value; }

        public void SetTextureOffset(string name, Vector2 value) { _values[name + "/offset"] = value; }

        public Vector2 GetTextureOffset(string name) { return Get(name + "/offset", Vector2.zero); }

        private T Get<T>(string name, T fallback) { return _values.TryGetValue(name, out var v) && v is T t ? t : fallback; }
    }

    // Shader assets carry nothing here; the class keeps the global keywords and properties shaders would read.
    public class Shader : Object
    {
        internal static readonly HashSet<string> keywords = new HashSet<string>();
        private static readonly Dictionary<string, object> _globals = new Dictionary<string, object>();

        static Shader() { StandInHost.ResetHooks += () => { keywords.Clear(); _globals.Clear(); }; }

        internal Shader() { }

        public static void EnableKeyword(string keyword) { keywords.Add(keyword); }

        public static void DisableKeyword(string keyword) { keywords.Remove(keyword); }

        public static void SetGlobalFloat(string name, float value) { _globals[name] = value; }

        public static float GetGlobalFloat(string name) { return _globals.TryGetValue(name, out var v) && v is float f ? f : 0f; }

        public static void SetGlobalColor(string name, Color value) { _globals[name] = value; }

        public static Color GetGlobalColor(string name) { return _globals.TryGetValue(name, out var v) && v is Color c ? c : default(Color); }
    }
}

namespace UnityEngine.Rendering
{
    public enum RenderQueue { Background = 1000, Geometry = 2000, AlphaTest = 2450, Transparent = 3000, Overlay = 4000 }
}
