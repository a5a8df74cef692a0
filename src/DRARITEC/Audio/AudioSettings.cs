/*
 * Exposes the persisted music and sound mute flags as on/off switches, inverting between enabled
 * and muted.
 */
using DarkTonic.MasterAudio;

namespace DRARITEC.Audio
{
    public static class AudioSettings
    {
        public static bool IsMusicOn()
        {
            // An unset flag counts as not muted, so both switches are on by default.
            return !(PersistentAudioSettings.MusicMuted ?? false);
        }

        public static bool IsSoundOn()
        {
            return !(PersistentAudioSettings.MixerMuted ?? false);
        }

        public static void ChangeMusicSettings(bool enabled)
        {
            PersistentAudioSettings.MusicMuted = !enabled;
        }

        public static void ChangeSoundSetting(bool enabled)
        {
            PersistentAudioSettings.MixerMuted = !enabled;
        }
    }
}
