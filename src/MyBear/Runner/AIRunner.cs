/*
 * Rival runner: runs beside the character and changes lane along the path of the segment it is on.
 */
using UnityEngine;

namespace MyBear.Runner
{
    public class AIRunner : MonoBehaviour
    {
        [SerializeField]
        private Animator _animator;

        [SerializeField]
        private float _laneChangeSpeed = 4f;

        private PathRunner _path;
        /// <summary>
        /// Set once in Awake from RunnerController's cell size along y; a lane index times this
        /// width gives the lane's z.
        /// </summary>
        private float _laneWidth;

        private void Awake()
        {
            _laneWidth = FindObjectOfType<RunnerController>().SizeCell.y;
        }

        public void UpdatePath(PathRunner path)
        {
            _path = path;
        }

        public void SetStart()
        {
            _animator.SetBool(TypeAnim.IsRun.ToString(), true);
        }

        /// <summary>
        /// Steps with Time.fixedDeltaTime, so it should be called once per fixed step; without a
        /// path the runner keeps its lane.
        /// </summary>
        public void UpdateAI()
        {
            if (_path == null)
            {
                return;
            }

            var position = transform.position;
            var targetZ = _path.LaneAt(position.x) * _laneWidth;
            var step = _laneChangeSpeed * Time.fixedDeltaTime;
            // The move per call is limited to a step and never passes the target. With speed 4 and
            // a fixed step of 0.02, the step is 0.08; with z at 1.95 and a target of 2.0, the
            // runner moves 0.05 and lands exactly on the lane.
            position.z += Mathf.Clamp(targetZ - position.z, -step, step);
            transform.position = position;
        }
    }
}
