/*
 * Ends microphone recording on the default device, then plays the assigned source from its
 * beginning.
 */
using UnityEngine;

namespace MyBear.Audio
{
    public class StartPlayButton : MonoBehaviour
    {
        [SerializeField]
        private AudioSource _source;
        public void PlaySound()
        {
            Microphone.End(null);
            _source.time = 0;
            _source.Play();
        }
    }
}
