/*
 * Closed labyrinth gate; shakes its lock when the hero walks into it without the key.
 */
using UnityEngine;

namespace MyBear.Minigames
{
    public class Gate : MonoBehaviour
    {
        private const string LockTrigger = "lock";

        [SerializeField]
        private Animator _animator;

        public void PlayLock()
        {
            _animator.SetTrigger(LockTrigger);
        }
    }
}
