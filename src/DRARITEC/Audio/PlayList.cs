/*
 * Scene object that switches the MasterAudio playlist controller to the named playlist, skipping
 * the call when that playlist is already active so it is not restarted.
 */
using DarkTonic.MasterAudio;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace DRARITEC.Audio
{
    public class PlayList : SceneObject
    {
        [SerializeField]
        private PlaylistController _playlistController;

        public void PlaylistSwitched(PlayListNames playlist)
        {
            if (_playlistController.PlaylistName != playlist.ToString())
                _playlistController.StartPlaylist(playlist.ToString());
        }
    }
}
