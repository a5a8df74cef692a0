/*
 * Plays clips through a growing pool of AudioSources on this GameObject and fades them out on
 * request. Play reuses the source already holding the clip, else an idle one, else adds a new one.
 * FadeOut queues an entry, and Update lowers that source's volume by Time.deltaTime / duration
 * each frame until it is silent or stopped.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MyBear.Audio
{
    public class AudioPlayer : MonoBehaviour
    {
        private struct FadeOutEntry
        {
            public AudioSource source;
            public float duration;
        }

        private List<AudioSource> _audioSources = new List<AudioSource>();
        private List<FadeOutEntry> _activeFadeOuts = new List<FadeOutEntry>();
        public float defaultFadeOutDuration = 0.3f;

        public void Play(AudioClip clip, float volume=1.0f)
        {
            Debug.Log("AudioPlayer.Play: " + clip.name);
            // Looking up by clip first means that replaying a clip restarts its existing source
            // instead of overlapping it.
            var source = _audioSources.Find(e => e.clip == clip);
            if (ReferenceEquals(source, null))
                source = _audioSources.Find(e => !e.isPlaying);
            if (source == null)
            {
                source = gameObject.AddComponent<AudioSource>();
                _audioSources.Add(source);
            }
            source.clip = clip;
            source.volume = volume;
            source.time = 0;
            // A fade-out left from the source's last playback would lower and stop this one.
            _activeFadeOuts.RemoveAll(e => e.source == source);

            source.Play();
        }

        public void FadeOut(AudioClip clip, float duration)
        {
            var source = _audioSources.Find(e => e.clip == clip);
            if (source != null && source.isPlaying)
            {
                Debug.Log("AudioPlayer.FadeOut: " + clip.name);
                _activeFadeOuts.Add(new FadeOutEntry{source=source, duration=duration});
            }
        }

        public void Update()
        {
            foreach (var entry in _activeFadeOuts)
            {
                if (entry.source.volume <= 0 || !entry.source.isPlaying)
                {
                    entry.source.Stop();
                    _activeFadeOuts.Remove(entry);
                    // Removing an entry while the foreach is running would break the enumeration,
                    // so Update stops here; at most one finished fade is removed per frame.
                    return;
                }
                // Starting from volume 1 with a duration of 0.3, each frame at 60 fps removes
                // about 0.056, so the volume reaches 0 in about 0.3 s.
                entry.source.volume = Mathf.Clamp01(entry.source.volume - Time.deltaTime / entry.duration);
            }
        }
    }
}
