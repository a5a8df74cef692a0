// Stand-in only: host calls and records of the plugin stand-ins (sounds and playlists, analytics events, the unbiased
// clock, Android permissions, the web view page). Game code never calls them.
using System;
using System.Collections.Generic;
using System.Linq;
using DarkTonic.MasterAudio;

namespace UnityEngine
{
    public static partial class StandInHost
    {
        // ---- Master Audio ----

        // Every sound group started since the last Reset, in order.
        public static IList<string> PlayedSounds { get { return Sounds.played; } }

        public static IEnumerable<string> PlayingSounds
        {
            get { return Sounds.groups.Where(g => g.Value.groupVariations.Any(v => v.IsPlaying)).Select(g => g.Key).ToList(); }
        }

        public static float SoundGroupVolume(string group) { return Sounds.Group(group).volume; }

        // The playlist playing (null when none or muted) and its volume.
        public static string Playlist { get { return PlaylistPlaying()?.PlaylistName; } }

        public static float PlaylistVolume { get { return PlaylistPlaying()?._playlistVolume ?? 0f; } }

        private static PlaylistController PlaylistPlaying() { return Object.FindObjectsOfType<PlaylistController>().FirstOrDefault(p => p.playing && PersistentAudioSettings.MusicMuted != true); }

        // ---- analytics (AppMetrica, Flurry) ----

        public static readonly List<(string Service, string Name, Dictionary<string, object> Parameters)> AnalyticsEvents =
            new List<(string, string, Dictionary<string, object>)>();

        internal static void RecordEvent(string service, string name, Dictionary<string, object> parameters)
        {
            AnalyticsEvents.Add((service, name, parameters ?? new Dictionary<string, object>()));
            Console.WriteLine("[" + service + "] " + name + (parameters == null || parameters.Count == 0 ? ""
                : " {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}"));
        }

        // ---- the unbiased clock ----

        // Moves the device clock forward (UnbiasedTime.Now() adds it to the start instant and the game time).
        public static void AdvanceClock(TimeSpan span) { UnbiasedTime.offset += span; }

        // ---- devices ----

        public static readonly HashSet<AndroidPermission> DeniedPermissions = new HashSet<AndroidPermission>();

        // The page shown in a web view sends a message (e.g. "close", a package id or a URL); returns how many got it.
        public static int SendWebViewMessage(string path)
        {
            var views = Object.FindObjectsOfType<UniWebView>().Where(v => v.shown).ToList();
            foreach (var view in views) view.Receive(path);
            return views.Count;
        }
    }
}
