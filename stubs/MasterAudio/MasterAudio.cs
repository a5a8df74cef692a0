// Stand-in for Master Audio (DarkTonic.MasterAudio): nothing is heard; it records which sound groups and playlists play
// and at what volume, on game time. A sound plays for MasterAudio.SoundLength seconds (no group loops). A muted mixer
// plays no sound group and a muted playlist no music (PersistentAudioSettings).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class SoundGroupVariation
    {
        /// <summary>
        /// AudioLoops is never read here, so a variation marked to loop still ends after
        /// SoundLength. Master Audio keeps a looping variation playing until it is stopped.
        /// </summary>
        public bool AudioLoops;
        internal float until = float.MinValue;
        internal Transform follow;

        // A delayed sound counts as playing from the call: its variation is taken.
        public bool IsPlaying { get { return Time.time < until; } }
    }

    public class MasterAudioGroup
    {
        public readonly List<SoundGroupVariation> groupVariations = new List<SoundGroupVariation> { new SoundGroupVariation() };
        internal float volume = 1f;
    }

    public class MasterAudio : MonoBehaviour
    {
        internal const float SoundLength = 1f;
        private static MasterAudio _instance;

        public static MasterAudio SafeInstance { get { return _instance ? _instance : (_instance = FindObjectOfType<MasterAudio>()); } }

        // Two placeholder entries come first, as the group list of the real library does.
        public List<string> GroupNames { get { return new[] { "[None]", "[Playlist]" }.Concat(Sounds.groups.Keys.OrderBy(k => k)).ToList(); } }

        public static void PlaySoundAndForget(string sType, float delaySoundTime = 0f) { Sounds.Play(sType, delaySoundTime, null); }

        public static void PlaySound3DFollowTransformAndForget(string sType, Transform sourceTrans) { Sounds.Play(sType, 0f, sourceTrans); }

        /// <summary>
        /// logIfMissing is ignored, and an unknown name makes a new group, so this never gives
        /// null. Master Audio gives null for a group its scene object lacks.
        /// </summary>
        public static MasterAudioGroup GrabGroup(string sType, bool logIfMissing) { return Sounds.Group(sType); }

        public static void StopAllOfSound(string sType) { Sounds.Stop(sType, v => true); }

        public static void StopSoundGroupOfTransform(Transform trans, string sType) { Sounds.Stop(sType, v => v.follow == trans); }

        public static void StopEverything()
        {
            foreach (var name in Sounds.groups.Keys.ToList()) StopAllOfSound(name);
            foreach (var playlist in FindObjectsOfType<PlaylistController>()) playlist.playing = false;
        }

        public static void SetGroupVolume(string sType, float volumeLevel)
        {
            Sounds.fades.Remove(Sounds.Group(sType));
            Sounds.Group(sType).volume = volumeLevel;
        }

        public static void FadeSoundGroupToVolume(string sType, float newVolume, float fadeTime, Action completionCallback = null)
        {
            var group = Sounds.Group(sType);
            Sounds.StartFade(group, group.volume, v => group.volume = v, newVolume, fadeTime, completionCallback);
        }

        private void Awake() { _instance = this; }

        internal static void Forget() { _instance = null; }
    }

    public class PlaylistController : MonoBehaviour
    {
        public float _playlistVolume = 1f;
        // The playlist the controller starts on its own at Start (none when empty).
        public string startPlaylistName = string.Empty;
        internal bool playing;

        public string PlaylistName { get; private set; }

        private void Start()
        {
            if (!string.IsNullOrEmpty(startPlaylistName)) StartPlaylist(startPlaylistName);
        }

        public void StartPlaylist(string playlistName)
        {
            PlaylistName = playlistName;
            playing = true;
            if (PersistentAudioSettings.MusicMuted != true) Console.WriteLine("[MasterAudio] playlist " + playlistName);
        }

        public void FadeToVolume(float targetVolume, float fadeTime, Action callback)
        {
            Sounds.StartFade(this, _playlistVolume, v => _playlistVolume = v, targetVolume, fadeTime, callback);
        }
    }

    // Mute switches kept in PlayerPrefs; unset reads as null.
    public static class PersistentAudioSettings
    {
        public static bool? MusicMuted { get { return Get("MasterAudio.MusicMuted"); } set { Set("MasterAudio.MusicMuted", value, "playlist"); } }

        public static bool? MixerMuted { get { return Get("MasterAudio.MixerMuted"); } set { Set("MasterAudio.MixerMuted", value, "mixer"); } }

        private static bool? Get(string key)
        {
            var v = PlayerPrefs.GetInt(key, -1);
            return v < 0 ? (bool?)null : v == 1;
        }

        private static void Set(string key, bool? value, string what)
        {
            PlayerPrefs.SetInt(key, value == null ? -1 : value.Value ? 1 : 0);
            Console.WriteLine("[MasterAudio] " + what + (value == true ? " muted" : " unmuted"));
        }
    }

    // The record the stand-in keeps: groups by name, running volume fades and every sound started.
    internal static class Sounds
    {
        internal static readonly Dictionary<string, MasterAudioGroup> groups = new Dictionary<string, MasterAudioGroup>();
        internal static readonly Dictionary<object, Fade> fades = new Dictionary<object, Fade>();
        internal static readonly List<string> played = new List<string>();

        internal sealed class Fade
        {
            internal float from, to, start, length;
            internal Action<float> set;
            internal Action done;
        }

        static Sounds()
        {
            Engine.UpdateTick += Tick;
            StandInHost.ResetHooks += () =>
            {
                groups.Clear();
                fades.Clear();
                played.Clear();
                MasterAudio.Forget();
                Engine.UpdateTick += Tick;
            };
        }

        internal static MasterAudioGroup Group(string name)
        {
            if (!groups.TryGetValue(name, out var group)) groups[name] = group = new MasterAudioGroup();
            return group;
        }

        internal static void Play(string name, float delay, Transform follow)
        {
            if (PersistentAudioSettings.MixerMuted == true) return;
            var list = Group(name).groupVariations;
            var v = list.FirstOrDefault(x => !x.IsPlaying);
            // A new variation is added when every one is busy, so a sound is never refused. Master
            // Audio plays nothing when all variations of the group are busy.
            if (v == null) list.Add(v = new SoundGroupVariation());
            v.follow = follow;
            v.until = Time.time + delay + MasterAudio.SoundLength;
            played.Add(name);
            Console.WriteLine("[MasterAudio] sound " + name + (delay > 0 ? " after " + delay + " s" : ""));
        }

        internal static void Stop(string name, Func<SoundGroupVariation, bool> which)
        {
            if (!groups.TryGetValue(name, out var group)) return;
            foreach (var v in group.groupVariations.Where(which)) v.until = float.MinValue;
        }

        // A new fade of the same group or playlist replaces the running one.
        internal static void StartFade(object target, float from, Action<float> set, float to, float length, Action done)
        {
            fades[target] = new Fade { from = from, to = to, start = Time.time, length = length, set = set, done = done };
            if (length <= 0) Tick();
        }

        private static void Tick()
        {
            foreach (var p in fades.ToList())
            {
                var f = p.Value;
                if (!fades.TryGetValue(p.Key, out var current) || current != f) continue;
                var k = f.length <= 0 ? 1f : Mathf.Clamp01((Time.time - f.start) / f.length);
                f.set(f.from + (f.to - f.from) * k);
                if (k < 1f) continue;
                fades.Remove(p.Key);
                f.done?.Invoke();
            }
        }
    }
}
