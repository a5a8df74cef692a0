/*
 * Keeps the serialized playlist controller alive across scene loads and fades its volume over one
 * second, relative to the volume it had at start.
 */
using DarkTonic.MasterAudio;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace DRARITEC.Audio
{
    public class MusicController : SceneObject
    {
        [SerializeField]
        private PlaylistController _playlistController;

        private float _playlistDefaultVolume;

        public void Start()
        {
            DontDestroyOnLoad(_playlistController);
            // Captured once in Start. Before Start runs this is 0, so FadeIn and FadeToVolume
            // would fade to silence.
            _playlistDefaultVolume = _playlistController._playlistVolume;
        }

        private void PlaylistSwitched(string playlist)
        {
            // Restarts only when the name differs, so asking for the current playlist does not
            // restart it.
            if (_playlistController.PlaylistName != playlist)
            {
                _playlistController.StartPlaylist(playlist);
            }
        }

        public void FadeOut()
        {
            _playlistController.FadeToVolume(0f, 1f, null);
        }

        public void FadeIn()
        {
            _playlistController.FadeToVolume(_playlistDefaultVolume, 1f, null);
        }

        public void FadeToVolume(float volume)
        {
            // The argument is a factor of the default: 0.5 with a default of 0.8 fades to 0.4.
            _playlistController.FadeToVolume(_playlistDefaultVolume *  volume, 1f, null);
        }
    }
}
