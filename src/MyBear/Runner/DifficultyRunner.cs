/*
 * Difficulty of the runner: the speed the runners go along the track.
 */
using UnityEngine;

namespace MyBear.Runner
{
    public class DifficultyRunner : MonoBehaviour
    {
        [SerializeField]
        private float _speed = 8f;

        public float Speed
        {
            get { return _speed; }
        }
    }
}
