/*
 * Plays its sound each time OnClick runs. The sound is Tap unless the inspector or the write-only
 * Sound property sets another.
 */
using UnityEngine;

namespace DRARITEC.Audio
{
    public class TapSound : MonoBehaviour
    {
        [SerializeField]
        private Sound _sound = DRARITEC.Audio.Sound.Tap;

        public Sound Sound
        {
            set { _sound = value; }
        }

        public void OnClick()
        {
            _sound.Play();
        }
    }
}
