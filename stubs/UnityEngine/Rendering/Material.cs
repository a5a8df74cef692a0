// Stand-in for UnityEngine.Material (Unity engine): named shader properties kept as values, nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();

        public Material() { }

        public Material(Material source)
        {
            name = source.name;
            foreach (var p in source._floats) _floats[p.Key] = p.Value;
            foreach (var p in source._colors) _colors[p.Key] = p.Value;
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

        public bool HasProperty(string name) { return _floats.ContainsKey(name) || _colors.ContainsKey(name); }

        public void SetFloat(string name, float value) { _floats[name] = value; }

        public float GetFloat(string name) { return _floats.TryGetValue(name, out var v) ? v : 0f; }

        public void SetColor(string name, Color value) { _colors[name] = value; }

        public Color GetColor(string name) { return _colors.TryGetValue(name, out var v) ? v : Color.white; }
    }
}
