// Stand-in for UnityEngine.Animator, AnimatorStateInfo, AnimatorControllerParameter and StateMachineBehaviour (Unity engine):
// a small per-instance state machine over the data of its RuntimeAnimatorController, advanced once a frame.
using System;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Tracks each Animator's controller state without animating anything. When enabled, it hooks
    /// the engine's Update tick and binds its own parameter values, layer states and behaviour
    /// copies, which are rebound if the controller is swapped and dropped on disable. Each frame it
    /// advances the time of every layer that has a state, takes the first ready transition and
    /// calls the state behaviours. Unlike Unity, it never writes a pose or property to the object.
    /// </summary>
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

    /// <summary>
    /// Only name and type are filled in here; Unity's class also carries nameHash and the default
    /// bool, float and int values.
    /// </summary>
    public class AnimatorControllerParameter
    {
        public string name { get; set; }
        public AnimatorControllerParameterType type { get; set; }
    }

    /// <summary>
    /// Unity's struct also has shortNameHash, speed and the IsName and IsTag methods; this stub
    /// keeps only these five values.
    /// </summary>
    public struct AnimatorStateInfo
    {
        public int fullPathHash { get; internal set; }
        public int tagHash { get; internal set; }
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        public bool loop { get; internal set; }
    }

    /// <summary>
    /// Unity also calls OnStateMove, OnStateIK and the state-machine enter and exit callbacks; this
    /// stub has and calls only enter, update and exit.
    /// </summary>
    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Animator : Behaviour
    {
        private sealed class Layer
        {
            internal StateData cur, next;
            internal TransitionData transition;
            internal float time, nextTime, blend;
            internal bool entered;
        }

        [SerializeField] private RuntimeAnimatorController m_Controller;
        private RuntimeAnimatorController _bound;
        private float[] _values;
        private Layer[] _layers;
        private StateMachineBehaviour[][][] _behaviours;

        public float speed { get; set; } = 1f;

        public RuntimeAnimatorController runtimeAnimatorController { get { return m_Controller; } set { m_Controller = value; } }

        public int layerCount { get { return Ensure()?.layers.Count ?? 0; } }

        public AnimatorControllerParameter[] parameters
        {
            get
            {
                var data = Ensure();
                return data == null ? new AnimatorControllerParameter[0]
                    : data.parameters.Select(p => new AnimatorControllerParameter { name = p.name, type = p.type }).ToArray();
            }
        }

        // Unity hashes with CRC32; "" gives 0, the hash of no state.
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (var b in Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320u & (0u - (crc & 1)));
            }
            return (int)~crc;
        }

        public void SetBool(string name, bool value) { Set(name, value ? 1 : 0); }

        public void SetFloat(string name, float value) { Set(name, value); }

        public void SetInteger(string name, int value) { Set(name, value); }

        public void SetTrigger(string name) { Set(name, 1); }

        public void ResetTrigger(string name) { Set(name, 0); }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            var layer = GetLayer(layerIndex);
            return layer == null ? default(AnimatorStateInfo) : Info(layer.cur, layer.time);
        }

        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex)
        {
            var layer = GetLayer(layerIndex);
            return layer == null ? default(AnimatorStateInfo) : Info(layer.next, layer.nextTime);
        }

        public bool IsInTransition(int layerIndex) { return GetLayer(layerIndex)?.next != null; }

        public T GetBehaviour<T>() where T : StateMachineBehaviour
        {
            return Ensure() == null ? null : _behaviours.SelectMany(l => l).SelectMany(s => s).OfType<T>().FirstOrDefault();
        }

        // Obsolete in Unity: stops playback.
        public void Stop() { enabled = false; }

        internal override void Receive(Message message, object argument)
        {
            if (message == Message.OnEnable) Engine.UpdateTick += Tick;
            else if (message == Message.OnDisable)
            {
                Engine.UpdateTick -= Tick;
                _layers = null;
                _values = null;
            }
        }

        // Binds the controller's data to this instance: parameter values, layer states and behaviour copies of its own.
        private ControllerData Ensure()
        {
            if (!ReferenceEquals(_bound, m_Controller))
            {
                _bound = m_Controller;
                _layers = null;
                _values = null;
                _behaviours = null;
            }
            var data = IsNull(_bound) ? null : _bound.data;
            if (data == null) return null;
            if (_behaviours == null) _behaviours = data.layers.Select(l => l.states.Select(s => s.CreateBehaviours()).ToArray()).ToArray();
            if (_values == null) _values = data.parameters.Select(p => p.value).ToArray();
            if (_layers == null) _layers = data.layers.Select(l => new Layer { cur = l.start }).ToArray();
            return data;
        }

        private Layer GetLayer(int index)
        {
            var layer = Ensure() != null && index >= 0 && index < _layers.Length ? _layers[index] : null;
            return layer?.cur == null ? null : layer;
        }

        private void Set(string name, float value)
        {
            var data = Ensure();
            if (data == null) return;
            int i = data.parameters.FindIndex(p => p.name == name);
            if (i < 0) Debug.LogWarning("Parameter '" + name + "' does not exist.");
            else _values[i] = value;
        }

        private static AnimatorStateInfo Info(StateData state, float time)
        {
            if (state == null) return default(AnimatorStateInfo);
            return new AnimatorStateInfo { fullPathHash = state.hash, tagHash = state.tagHash, normalizedTime = time, length = state.length, loop = state.loop };
        }

        private float Rate(StateData state)
        {
            return state.speed * (state.speedIndex >= 0 ? _values[state.speedIndex] : 1f) / state.length;
        }

        private void Tick()
        {
            var data = Ensure();
            var layers = _layers;
            if (data == null || !enabledState) return;
            float dt = Time.deltaTime * speed;
            for (int i = 0; i < layers.Length; i++)
                if (layers[i].cur != null) Step(i, data.layers[i], layers[i], dt);
        }

        // One frame of a layer: enter the first state, advance time, finish or start a transition (Any State first).
        private void Step(int index, LayerData data, Layer layer, float dt)
        {
            if (!layer.entered)
            {
                layer.entered = true;
                Call(index, layer.cur, layer.time, 0);
            }
            layer.time += Rate(layer.cur) * dt;
            Call(index, layer.cur, layer.time, 1);
            if (layer.next != null)
            {
                layer.nextTime += Rate(layer.next) * dt;
                Call(index, layer.next, layer.nextTime, 1);
                layer.blend += dt;
                if (layer.blend >= layer.transition.duration) Finish(index, layer);
                return;
            }
            var transition = data.transitions.FirstOrDefault(t => Ready(t, layer));
            if (transition == null) return;
            foreach (var c in transition.conditions)
                if (c.type == AnimatorControllerParameterType.Trigger) _values[c.index] = 0;
            layer.transition = transition;
            layer.next = transition.toState;
            layer.nextTime = layer.blend = 0;
            Call(index, layer.next, 0, 0);
            if (transition.duration <= 0) Finish(index, layer);
        }

        private bool Ready(TransitionData t, Layer layer)
        {
            if (t.fromState == null ? t.toState == layer.cur : t.fromState != layer.cur) return false;
            if (t.exitTime.HasValue && layer.time < t.exitTime.Value) return false;
            return t.conditions.All(c => c.Holds(_values[c.index]));
        }

        private void Finish(int index, Layer layer)
        {
            var old = layer.cur;
            var oldTime = layer.time;
            layer.cur = layer.next;
            layer.time = layer.nextTime;
            layer.next = null;
            Call(index, old, oldTime, 2);
        }

        private void Call(int index, StateData state, float time, int kind)
        {
            var info = Info(state, time);
            foreach (var b in _behaviours[index][state.index])
            {
                try
                {
                    if (kind == 0) b.OnStateEnter(this, info, index);
                    else if (kind == 1) b.OnStateUpdate(this, info, index);
                    else b.OnStateExit(this, info, index);
                }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}
