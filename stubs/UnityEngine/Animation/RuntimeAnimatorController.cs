// Stand-in for UnityEngine.RuntimeAnimatorController and AnimationClip (Unity engine): controller data shared by reference
// between the Animators that use it (states, transitions, parameters; the JSON shape is in StandInHost.Animator.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Holds only a name and a length, both taken from the controller's state data; a Unity clip
    /// also carries curves, events, frame rate and wrap settings, none of which exist here.
    /// </summary>
    public class AnimationClip : Object
    {
        public float length { get; internal set; }
    }

    public class RuntimeAnimatorController : Object
    {
        internal ControllerData data;
        private AnimationClip[] _clips;

        internal RuntimeAnimatorController() { }

        // One clip per distinct clip name of the states.
        public AnimationClip[] animationClips
        {
            get
            {
                // Clips are built from the states rather than loaded as assets. A state with no
                // clip name counts as a clip named after the state, and states that share a clip
                // name give a single clip with the first such state's length.
                if (_clips == null)
                    _clips = data == null ? new AnimationClip[0] : data.layers.SelectMany(l => l.states).GroupBy(s => s.clip ?? s.name)
                        .Select(g => new AnimationClip { name = g.Key, length = g.First().length }).ToArray();
                return _clips.ToArray();
            }
        }
    }

    internal enum ConditionMode { If, IfNot, Greater, Less, Equals, NotEqual }

    internal sealed class ControllerData
    {
        public string name = "";
        public List<ParameterData> parameters = new List<ParameterData>();
        public List<LayerData> layers = new List<LayerData>();

        // Resolves names to states and parameters and computes the hashes; throws on names that the data lacks.
        internal ControllerData Prepare()
        {
            foreach (var p in parameters) p.value = Convert.ToSingle(p.@default ?? 0);
            foreach (var layer in layers)
            {
                if (layer.states.Count == 0) continue;
                for (int i = 0; i < layer.states.Count; i++)
                {
                    var s = layer.states[i];
                    s.index = i;
                    s.hash = Animator.StringToHash(layer.name + "." + s.name);
                    s.tagHash = Animator.StringToHash(s.tag);
                    s.speedIndex = s.speedParameter == null ? -1 : Parameter(s.speedParameter);
                    if (s.length <= 0) s.length = 1;
                }
                layer.start = State(layer, layer.defaultState ?? layer.states[0].name);
                foreach (var t in layer.transitions)
                {
                    t.fromState = t.from == null || t.from == "Any" ? null : State(layer, t.from);
                    t.toState = State(layer, t.to);
                    foreach (var c in t.conditions)
                    {
                        c.index = Parameter(c.parameter);
                        c.type = parameters[c.index].type;
                    }
                }
                layer.transitions = layer.transitions.OrderBy(t => t.fromState != null).ToList();
            }
            return this;
        }

        private int Parameter(string name)
        {
            int i = parameters.FindIndex(p => p.name == name);
            if (i < 0) throw new ArgumentException("Animator controller '" + this.name + "': no parameter '" + name + "'");
            return i;
        }

        private StateData State(LayerData layer, string name)
        {
            return layer.states.FirstOrDefault(s => s.name == name)
                ?? throw new ArgumentException("Animator controller '" + this.name + "': no state '" + name + "' in layer '" + layer.name + "'");
        }
    }

    internal sealed class ParameterData
    {
        public string name;
        public AnimatorControllerParameterType type;
        public object @default;
        [JsonIgnore] internal float value;
    }

    internal sealed class LayerData
    {
        public string name = "Base Layer", defaultState;
        public List<StateData> states = new List<StateData>();
        public List<TransitionData> transitions = new List<TransitionData>();
        [JsonIgnore] internal StateData start;
    }

    internal sealed class StateData
    {
        private static readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();

        public string name, tag = "", clip, speedParameter;
        public float length = 1, speed = 1;
        public bool loop;
        public List<JToken> behaviours = new List<JToken>();
        [JsonIgnore] internal int index, hash, tagHash, speedIndex;

        // A behaviour is a type name, or an object with "type" and values for its serialized fields.
        internal StateMachineBehaviour[] CreateBehaviours()
        {
            var list = new List<StateMachineBehaviour>();
            foreach (var token in behaviours)
            {
                var spec = token as JObject ?? new JObject { ["type"] = token };
                var typeName = (string)spec["type"];
                var type = FindType(typeName);
                if (type == null)
                {
                    Debug.LogError("StateMachineBehaviour '" + typeName + "' not found (state '" + name + "')");
                    continue;
                }
                var b = (StateMachineBehaviour)ScriptableObject.CreateInstance(type);
                foreach (var p in spec.Properties().Where(p => p.Name != "type"))
                {
                    var f = SerializedFields.Fields(type).FirstOrDefault(x => x.Name == p.Name);
                    if (f == null) Debug.LogError(type.Name + " has no serialized field '" + p.Name + "'");
                    else f.SetValue(b, p.Value.ToObject(f.FieldType));
                }
                list.Add(b);
            }
            return list.ToArray();
        }

        private static Type FindType(string name)
        {
            if (_types.TryGetValue(name, out var found)) return found;
            found = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a =>
            {
                try { return a.GetTypes(); }
                catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); }
            }).FirstOrDefault(t => (t.FullName == name || t.Name == name) && typeof(StateMachineBehaviour).IsAssignableFrom(t));
            return found == null ? null : _types[name] = found;
        }
    }

    internal sealed class TransitionData
    {
        public string from, to;
        public float? exitTime;
        public float duration;
        public List<ConditionData> conditions = new List<ConditionData>();
        [JsonIgnore] internal StateData fromState, toState;
    }

    internal sealed class ConditionData
    {
        public string parameter;
        public ConditionMode mode;
        public float threshold;
        [JsonIgnore] internal int index;
        [JsonIgnore] internal AnimatorControllerParameterType type;

        internal bool Holds(float v)
        {
            switch (mode)
            {
                case ConditionMode.If: return v != 0;
                case ConditionMode.IfNot: return v == 0;
                case ConditionMode.Greater: return v > threshold;
                case ConditionMode.Less: return v < threshold;
                case ConditionMode.Equals: return v == threshold;
                default: return v != threshold;
            }
        }
    }
}
