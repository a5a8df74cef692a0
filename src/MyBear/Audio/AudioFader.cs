/*
 * Fades the attached AudioSource's volume linearly between zero and a reference volume over a set
 * time. FadeIn and FadeOut only set up a countdown and a line, volume = k*remaining + b. Update
 * then counts the time down and applies the clamped result each frame until the countdown reaches
 * zero. Start must run before any fade is requested, because it fills in the reference volume.
 */
using UnityEngine;

namespace MyBear.Audio
{
    [RequireComponent(typeof(AudioSource))]
    public class AudioFader : MonoBehaviour
    {
        [SerializeField]
        private bool _fadeInOnStart;

        [SerializeField]
        private float _fadeInDuration = 2.0f;

        [SerializeField]
        private float _fadeOutDuration = 0.3f;

        /// <summary>
        /// A negative value means the source's own volume is taken at Start.
        /// </summary>
        [SerializeField]
        private float _defaultVolume = -1;

        public float FadeInDuration
        {
            get { return _fadeInDuration; }
            set { _fadeInDuration = value; }
        }

        public float FadeOutDuration
        {
            get { return _fadeOutDuration; }
            set { _fadeOutDuration = value; }
        }

        public bool FadeInOnStart
        {
            get { return _fadeInOnStart; }
            set { _fadeInOnStart = value; }
        }

        public float DefaultVolume
        {
            get { return _defaultVolume; }
            set { _defaultVolume = value; }
        }

        /// <summary>
        /// Seconds left in the current fade; at zero or below, Update does nothing.
        /// </summary>
        private float _duration;
        private float _k;
        private float _b;

        public void Start()
        {
            if (_defaultVolume < 0)
                _defaultVolume = GetComponent<AudioSource>().volume;
            if (FadeInOnStart)
            {
                GetComponent<AudioSource>().volume = 0;
                FadeIn();
            }
        }

        public void FadeOut()
        {
            FadeOut(FadeOutDuration);
        }

        public void FadeIn()
        {
            FadeIn(FadeInDuration);
        }

        public void Update()
        {
            if (_duration <= 0)
                return;
            _duration -= Time.deltaTime;
            // For a fade-in to 0.8 over 2 s, k is -0.4 and b is 0.8, so with 1.5 s left the volume
            // is 0.2, and it reaches 0.8 when the countdown hits zero.
            var y = _k * _duration + _b;
            if (y < 0)
                y = 0;
            if (y > _defaultVolume)
                y = _defaultVolume;
            GetComponent<AudioSource>().volume = y;
        }

        private void FadeOut(float duration)
        {
            // The call is ignored when the source is already silent; otherwise the ramp starts
            // from the reference volume, not from the current one.
            if (GetComponent<AudioSource>().volume <= 0)
                return;
            Debug.Log("Fade out (" + duration + ")");
            _duration = duration;
            _k = _defaultVolume / _duration;
            _b = 0;
        }

        private void FadeIn(float duration)
        {
            // The call is skipped when the volume is already at or above the reference, so
            // repeated calls while fully audible change nothing.
            if (GetComponent<AudioSource>().volume >= _defaultVolume)
                return;
            GetComponent<AudioSource>().volume = 0;
            Debug.Log("Fade in (" + duration + ")");
            _duration = duration;
            _k = -_defaultVolume / _duration;
            _b = _defaultVolume;
        }
    }
}
