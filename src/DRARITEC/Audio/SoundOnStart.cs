/*
 * Starts the serialized sound following this transform at Start and stops that copy when the
 * object is destroyed. GetSound reports which sound it is.
 */
using UnityEngine;

namespace DRARITEC.Audio
{
    public class SoundOnStart : MonoBehaviour
    {
        [SerializeField] private Sound _sound = Sound.None;

        public void Start()
        {
            _sound.Play(transform);
        }

        public void OnDestroy()
        {
            _sound.Stop(transform);
        }

        public Sound GetSound()
        {
            return _sound;
        }
    }
}
