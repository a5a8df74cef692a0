/*
 * Toggles music and sound-group volumes and publishes itself through a static Instance set in
 * Start. Each method alternates between two states held in a flag, so calls work in pairs. Music
 * alternates between a scaled fade and a fade back to the default. A sound group alternates
 * between a fade in from silence and a fade out to silence.
 */
using System;
using DarkTonic.MasterAudio;
using UnityEngine;

namespace DRARITEC.Audio
{
    public class VolumeController : MonoBehaviour
    {
        public static VolumeController Instance;
        private MusicController _musicController;
        private bool isVolumeMusicChange = false;
        private bool isVolumeSoundChange = false;

        private void Start()
        {
            Instance = this;
            // Takes the first MusicController found at Start. If none exists, ChandgeMusicVolume
            // does nothing.
            _musicController = FindObjectOfType<MusicController>();
        }

        public void ChandgeMusicVolume(float volume)
        {
            if (_musicController)
            {
                // The first call fades to the given fraction of the default. The next call ignores
                // volume and fades back to the full default.
                if (!isVolumeMusicChange)
                {
                    isVolumeMusicChange = true;
                    _musicController.FadeToVolume(volume);
                }
                else
                {
                    isVolumeMusicChange = false;
                    _musicController.FadeIn();
                }
            }
        }

        public void ChangeSoundVolume(string groupName, float smooth, Action callback)
        {
            if (!isVolumeSoundChange)
            {
                // Drops the group to 0 first so the fade-in always starts from silence. The
                // callback is passed only with the fade-out.
                MasterAudio.SetGroupVolume(groupName, 0f);
                isVolumeSoundChange = true;
                MasterAudio.FadeSoundGroupToVolume(groupName, 1f, smooth);
            }
            else
            {
                isVolumeSoundChange = false;
                MasterAudio.FadeSoundGroupToVolume(groupName, 0f, smooth, callback);
            }
        }

        public void StopAllSound()
        {
            MasterAudio.StopEverything();
        }
    }
}
