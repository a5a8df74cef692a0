/*
 * Shakes its object by adding per-axis offsets from up to three animation curves to its local
 * position on each physics step, then puts it back. Start finds the shake length as the latest
 * final key time among the assigned curves. IsShakingCamera starts or restarts a shake with a
 * scale for each axis. When the elapsed time passes the shake length, the saved start position is
 * restored.
 */
using System;
using MyBear.Minigames;
using UnityEngine;
using Random = UnityEngine.Random;

namespace MyBear.Runner
{
    /// <summary>
    /// Объект, дёргающийся по осям
    /// </summary>
    public class ShakingObject : MonoBehaviour
    {
        [Header("Тряска камеры по оси X")]
        [SerializeField]
        private StorableAnimationCurve _shakingCameraCurveX;
        [Header("Тряска камеры по оси Y")]
        [SerializeField]
        private StorableAnimationCurve _shakingCameraCurveY;
        [Header("Тряска камеры по оси Z")]
        [SerializeField]
        private StorableAnimationCurve _shakingCameraCurveZ;

        /// <summary>
        /// The Unity object bool test treats an unassigned or destroyed asset as missing, and that
        /// axis then adds no offset.
        /// </summary>
        public AnimationCurve ShakingCameraCurveX { get { return _shakingCameraCurveX ? _shakingCameraCurveX.Curve : null; } }
        public AnimationCurve ShakingCameraCurveY { get { return _shakingCameraCurveY ? _shakingCameraCurveY.Curve : null; } }
        public AnimationCurve ShakingCameraCurveZ { get { return _shakingCameraCurveZ ? _shakingCameraCurveZ.Curve : null; } }

        private Vector3 _defaultPos;
        
        private float _time;
        private float _timeShakingCamera;

        private bool _isShakingCamera;

        private float _koeffScaleX = 1;
        private float _koeffScaleY = 1;
        private float _koeffScaleZ = 1;

        void Start()
        {
            float timeX =0;
            float timeY = 0;
            float timeZ = 0;

            if (ShakingCameraCurveX != null)
            {
                // An assigned curve must have at least one key; an empty keys array makes this
                // index -1 and throws.
                timeX = ShakingCameraCurveX.keys[ShakingCameraCurveX.keys.Length - 1].time;
            }
            if (ShakingCameraCurveY != null)
            {
                timeY = ShakingCameraCurveY.keys[ShakingCameraCurveY.keys.Length - 1].time;
            }
            if (ShakingCameraCurveZ != null)
            {
                timeZ = ShakingCameraCurveZ.keys[ShakingCameraCurveZ.keys.Length - 1].time;
            }

            _time = Mathf.Max(timeX, timeY, timeZ);
        }

        /// <summary>
        /// The scales default to 0, so a call without arguments runs a shake that does not move the
        /// object.
        /// </summary>
        public void IsShakingCamera(float koeffScaleX = 0, float koeffScaleY = 0, float koeffScaleZ = 0)
        {
            // The start position is saved only when no shake is running, so a restart mid-shake
            // still returns to the original position.
            if (!_isShakingCamera)
            {
                _defaultPos = transform.localPosition;
            }
            _timeShakingCamera = 0;
            _isShakingCamera = true;
            _koeffScaleX = koeffScaleX;
            _koeffScaleY = koeffScaleY;
            _koeffScaleZ = koeffScaleZ;
        }

        private void FixedUpdate()
        {
            if (_isShakingCamera)
            {
                UpdateShakingCamera();
            }
        }

        private void UpdateShakingCamera()
        {
            _timeShakingCamera += Time.fixedDeltaTime;

            float x = 0;
            float y = 0;
            float z = 0;

            if (ShakingCameraCurveX != null)
            {
                x = ShakingCameraCurveX.Evaluate(_timeShakingCamera) * _koeffScaleX;
            }

            if (ShakingCameraCurveY != null)
            {
                y = ShakingCameraCurveY.Evaluate(_timeShakingCamera) * _koeffScaleY;
            }

            if (ShakingCameraCurveZ != null)
            {
                z = ShakingCameraCurveZ.Evaluate(_timeShakingCamera) * _koeffScaleZ;
            }

            // Offsets add to the current position on each step, not to the saved one, so the curve
            // values build up as per-step displacement.
            transform.localPosition = new Vector3(transform.localPosition.x + x, transform.localPosition.y + y, transform.localPosition.z + z);
            // With a shake length of 0.5 s and a fixedDeltaTime of 0.02, this ends after about 25
            // steps and snaps the object back to its start position.
            if (_timeShakingCamera > _time)
            {
                transform.localPosition = _defaultPos;
                _timeShakingCamera = 0;
                _isShakingCamera = false;
            }
        }
    }
}
