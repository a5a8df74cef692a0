// Stand-in for UnityEngine.ParticleSystem and Gradient (Unity engine): play state and module settings only, no particles.
using System;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        /// <summary>
        /// main is a plain field holding a class here, so code can swap the whole module. In Unity
        /// it is a read-only property that returns a struct, and setting a field on that struct
        /// changes the system directly.
        /// </summary>
        public MainModule main = new MainModule();
        public ColorOverLifetimeModule colorOverLifetime = new ColorOverLifetimeModule();
        private bool _playing;

        public bool isPlaying { get { return _playing; } }

        public bool isStopped { get { return !_playing; } }

        public void Play() { Play(true); }

        public void Play(bool withChildren) { SetPlaying(withChildren, true); }

        public void Stop(bool withChildren) { SetPlaying(withChildren, false); }

        private void SetPlaying(bool withChildren, bool value)
        {
            foreach (var p in withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }) p._playing = value;
        }

        // Starts on enable when playOnAwake is set; stops when disabled.
        internal override void Receive(Message message, object argument)
        {
            if (message == Message.OnEnable && main.playOnAwake) _playing = true;
            else if (message == Message.OnDisable) _playing = false;
        }

        [Serializable]
        public class MainModule
        {
            public float duration = 5f;
            public MinMaxCurve startLifetime = new MinMaxCurve { constant = 5f };
            public bool playOnAwake = true;
        }

        [Serializable]
        public struct MinMaxCurve
        {
            public float constant;
        }

        [Serializable]
        public class ColorOverLifetimeModule
        {
            public MinMaxGradient color = new MinMaxGradient();
        }

        [Serializable]
        public class MinMaxGradient
        {
            public Gradient gradient = new Gradient();
        }
    }

    [Serializable]
    public class Gradient
    {
        public GradientAlphaKey[] alphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };
    }

    [Serializable]
    public struct GradientAlphaKey
    {
        public float alpha, time;

        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }
}
