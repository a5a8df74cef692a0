/*
 * Adds play, stop and query helpers to the Sound enum. Each helper passes the member's name as the
 * Master Audio sound group name, so every enum name must match a group. Every helper ignores
 * Sound.None. The PlayAfterStop variants use IsPlaying to skip a sound whose group is already
 * sounding. The Stop variants do nothing when no Master Audio instance exists.
 */
using DarkTonic.MasterAudio;
using System.Linq;
using UnityEngine;

namespace DRARITEC.Audio
{
    public static class SoundExtensions
    {
        public static void Play(this Sound sound)
        {
            if (sound == Sound.None)
            {
                return;
            }

            // Fire-and-forget: no handle is kept, so stopping later works by group name.
            MasterAudio.PlaySoundAndForget(sound.ToString());
        }

        public static void PlayWithDelay(this Sound sound, float delay)
        {
            if (sound == Sound.None)
            {
                return;
            }

            MasterAudio.PlaySoundAndForget(sound.ToString(), delaySoundTime: delay);
        }

        public static void Play(this Sound sound, Transform transform)
        {
            if (sound == Sound.None)
            {
                return;
            }

            // The sound follows the given transform. Stop(sound, transform) stops only the copy
            // tied to that transform.
            MasterAudio.PlaySound3DFollowTransformAndForget(sound.ToString(), transform);
        }

        public static void PlayAfterStop(this Sound sound)
        {
            if (sound == Sound.None)
            {
                return;
            }

            // Prevents overlap: if any variation of the group is playing, nothing new starts.
            if (sound.IsPlaying())
            {
                return;
            }

            MasterAudio.PlaySoundAndForget(sound.ToString());
        }

        public static void PlayAfterStopWithDelay(this Sound sound, float delay)
        {
            if (sound == Sound.None)
            {
                return;
            }

            if (sound.IsPlaying())
            {
                return;
            }

            MasterAudio.PlaySoundAndForget(sound.ToString(), delaySoundTime: delay);
        }

        public static void Stop(this Sound sound)
        {
            if (sound == Sound.None)
            {
                return;
            }

            // Returning here lets callers such as OnDisable or OnDestroy call Stop without
            // checking for a Master Audio instance first.
            if (MasterAudio.SafeInstance == null)
            {
                return;
            }
            MasterAudio.StopAllOfSound(sound.ToString());
        }

        public static void Stop(this Sound sound, Transform transform)
        {
            if (sound == Sound.None)
            {
                return;
            }

            if (MasterAudio.SafeInstance == null)
            {
                return;
            }
            MasterAudio.StopSoundGroupOfTransform(transform, sound.ToString());
        }
        
        public static bool IsLoop(this Sound sound)
        {
            if (sound == Sound.None)
            {
                return false;
            }
            var group = MasterAudio.GrabGroup(sound.ToString(), true);
            // True if any variation of the group is set to loop.
            return group.groupVariations.Any(v => v.AudioLoops);
        }
        public static bool IsPlaying(this Sound sound)
        {
            if (sound == Sound.None)
            {
                return false;
            }

            var group = MasterAudio.GrabGroup(sound.ToString(), true);
            // True if any variation is playing now. The PlayAfterStop variants rely on this.
            return group.groupVariations.Any(v => v.IsPlaying);
        }
    }
}
