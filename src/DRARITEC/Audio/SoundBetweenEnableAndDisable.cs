/*
 * Plays the chosen sound, following this transform, while the object is enabled, and stops that
 * transform's copy when it is disabled.
 */
using UnityEngine;

namespace DRARITEC.Audio
{
    public class SoundBetweenEnableAndDisable : MonoBehaviour
    {
        [SerializeField]
        private Sound _sound = Sound.None;

        public void OnEnable()
        {
            _sound.Play(transform);
        }

        public void OnDisable()
        {            
            _sound.Stop(transform);
        }
    }
}
