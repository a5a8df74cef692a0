/*
 * Rig that carries the runners and the camera along the track (+x) at the set speed; its Rigidbody's velocity tells
 * the characters how fast they go.
 */
using UnityEngine;

namespace MyBear.Runner
{
    [RequireComponent(typeof(Rigidbody))]
    public class ControllerMovedObjects : MonoBehaviour
    {
        private Rigidbody _rigidbody;
        private Vector3 _startPosition;
        private float _speed;

        private void Awake()
        {
            _rigidbody = GetComponent<Rigidbody>();
            _startPosition = transform.position;
        }

        public void SetSpeed(float speed)
        {
            _speed = speed;
            _rigidbody.velocity = new Vector3(speed, 0, 0);
        }

        public void UpdateMovedObjects()
        {
            transform.position += new Vector3(_rigidbody.velocity.x * Time.fixedDeltaTime, 0, 0);
        }

        public void GameOver()
        {
            _rigidbody.velocity = Vector3.zero;
        }

        public void ResetGame()
        {
            transform.position = _startPosition;
            SetSpeed(_speed);
        }
    }
}
