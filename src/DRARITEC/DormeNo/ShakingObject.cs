using UnityEngine;
using MyBear.Minigames;

namespace DRARITEC.DormeNo
{
	public class ShakingObject : MonoBehaviour
	{
		#region Поля		
		[Header("Тряска камеры по оси X")]
		[SerializeField]
		private StorableAnimationCurve _shakingCameraCurveX;

		[Header("Тряска камеры по оси Y")]
		[SerializeField]
		private StorableAnimationCurve _shakingCameraCurveY;

		[Header("Тряска камеры по оси Z")]
		[SerializeField]
		private StorableAnimationCurve _shakingCameraCurveZ;
		private Vector3 _defaultPos;

		private float _time;
		// Параметр для интерполяции последовательности для метода тряски камеры
		private float _timeShakingCamera;
		// Используется ли сейчас тряска камеры?
		private bool _isShakingCamera;
		private float _koeffScaleX = 1;
		private float _koeffScaleY = 1;
		private float _koeffScaleZ = 1;
		#endregion
		#region Свойства

		/// <summary>
		/// Кривая тряски камеры по оси X
		/// </summary>
		public AnimationCurve ShakingCameraCurveX
		{
			get { return _shakingCameraCurveX ? _shakingCameraCurveX.Curve : null; }
		}

		/// <summary>
		/// Кривая тряски камеры по оси Y
		/// </summary>
		public AnimationCurve ShakingCameraCurveY
		{
			get { return _shakingCameraCurveY ? _shakingCameraCurveY.Curve : null; }
		}

		/// <summary>
		/// Кривая тряски камеры по оси Z
		/// </summary>
		public AnimationCurve ShakingCameraCurveZ
		{
			get { return _shakingCameraCurveZ ? _shakingCameraCurveZ.Curve : null; }
		}
		#endregion

		#region Методы
		#region MonoBehavior

		/// <summary>
		/// Вычисление длительности тряски по кривым
		/// </summary>
		private void Start()
		{
			var timeShakingCameraX = 0f;
			var timeShakingCameraY = 0f;
			var timeShakingCameraZ = 0f;

			if (ShakingCameraCurveX != null)
			{
				timeShakingCameraX = ShakingCameraCurveX.keys[ShakingCameraCurveX.keys.Length - 1].time;
			};
			if (ShakingCameraCurveY != null)
			{
				timeShakingCameraY = ShakingCameraCurveY.keys[ShakingCameraCurveY.keys.Length - 1].time;
			};
			if (ShakingCameraCurveZ != null)
			{
				timeShakingCameraZ = ShakingCameraCurveZ.keys[ShakingCameraCurveZ.keys.Length - 1].time;
			};
			_time = Mathf.Max(timeShakingCameraX, timeShakingCameraY, timeShakingCameraZ);
		}

		/// <summary>
		/// Вызывается при необходимости отряски объекта
		/// </summary>
		public void IsShakingCamera(float koeffScaleX = 0f, float koeffScaleY = 0f, float koeffScaleZ = 0f)
		{
			if (!_isShakingCamera)
				_defaultPos = transform.localPosition;
			_timeShakingCamera = 0;
			_isShakingCamera = true;
			_koeffScaleX = koeffScaleX;
			_koeffScaleY = koeffScaleY;
			_koeffScaleZ = koeffScaleZ;
		}

		/// <summary>
		/// Обновление
		/// </summary>
		private void FixedUpdate()
		{
			if (_isShakingCamera)
				UpdateShakingCamera();
		}

		/// <summary>
		/// Обновление, тряска камеры
		/// </summary>
		private void UpdateShakingCamera()
		{
			// Инкремент параметра для интерполяции последовательности
			_timeShakingCamera += Time.fixedDeltaTime;

			// Промежуточные значения последовательности для тряски камеры
			var shakeX = 0f;
			var shakeY = 0f;
			var shakeZ = 0f;

			if (ShakingCameraCurveX != null)
			{
				shakeX = ShakingCameraCurveX.Evaluate(_timeShakingCamera) * _koeffScaleX;
			};
			if (ShakingCameraCurveY != null)
			{
				shakeY = ShakingCameraCurveY.Evaluate(_timeShakingCamera) * _koeffScaleY;
			};
			if (ShakingCameraCurveZ != null)
			{
				shakeZ = ShakingCameraCurveZ.Evaluate(_timeShakingCamera) * _koeffScaleZ;
			};

			transform.localPosition = new Vector3(transform.localPosition.x + shakeX,
				transform.localPosition.y + shakeY,
				transform.localPosition.z + shakeZ);

			if (_timeShakingCamera > _time)
			{
				transform.localPosition = _defaultPos;
				_timeShakingCamera = 0;
				_isShakingCamera = false;
			}
		}
		#endregion
		#endregion
	}
}
