/*
 * A single lather blob that grows one level each time an active Soap touches it, up to a
 * configured maximum. StartFade shrinks it to zero and then hands it to the onDestroy callback,
 * which removes and destroys it. Once fading starts, it ignores the soap.
 */
using Config.MyBearConfig.Bathroom;
using DG.Tweening;
using DRARITEC.Audio;
using MyBear.Extension;
using System;
using UnityEngine;

namespace MyBear.UI.View.Bathroom
{
	public class Soapsud : MonoBehaviour, ISoundPlayer
	{
		[SerializeField]
		private Transform _soapsudTransform;

		private Tweener _scaleTweener;
		private Vector3 _startScale;
		private float _scaleTime;
		private float _fadingTime;
		private float _scaleStep;
		private bool _isFading;
		private int _maxLevel;
		private int _level;

        private Action<Soapsud> _onDestroy = a => { };

		public bool IsFading { get { return _isFading; } }

		public void Init(BathroomConfig config, Action<Soapsud> onDestroy)
		{
			_maxLevel = config.SoapsudMaxLevel;
			_scaleTime = config.SoapsudScaleTime;
			_fadingTime = config.SoapsudFadingTime;
			_scaleStep = config.SoapsudScaleStep;
			_onDestroy = onDestroy;
			// The soap sound plays once for each sud created.
			PlaySound(Sound.SFX0040_Soap);
		}

		public void StartFade()
		{
			// The guard makes repeated StartFade calls harmless and keeps the fade from
			// restarting.
			if (!_isFading)
			{
				_isFading = true;
				KillScaleTweener();
				// The grow tween is killed first, so the two tweens never fight over the scale.
				_scaleTweener = GetScaleTween(_soapsudTransform, Vector3.zero, _fadingTime, Ease.Linear, _onDestroy);
			}
		}

		public void PlaySound(Sound sound)
		{
			sound.Play();
		}

		private void Awake()
		{
			_startScale = _soapsudTransform.localScale;
		}

		private void OnTriggerEnter(Collider coll)
		{
			if(_isFading)
				return;
			
			// Touches beyond the max level are ignored.
			if (_level == _maxLevel)
				return;

			if (IsActiveSoap(coll))
			{
				_level++;
				KillScaleTweener();
				// Growth is linear in level. For example, start scale 1, step 0.1 and level 3 give
				// 1.3 on every axis.
				Vector3 endScale = _startScale + Vector3.one * _scaleStep * _level;
				_scaleTweener = GetScaleTween(_soapsudTransform, endScale, _scaleTime, Ease.InOutElastic);
			}
		}

		private bool IsActiveSoap(Collider coll)
		{
			var soap = coll.GetComponent<Soap>();
			return soap != null && soap.IsActive;
		}

		private void KillScaleTweener()
		{
			if(_scaleTweener != null)
			{
				_scaleTweener.Kill();
				_scaleTweener = null;
			}
		}

		private void OnFadeCompleted()
		{
			Destroy(gameObject);
		}

		private Tweener GetScaleTween(Transform scalable, Vector3 endValue, float duration, Ease easeType, Action<Soapsud> callback = null)
		{
			return scalable.DOScale(endValue, duration)
				.SetEase(easeType)
				.OnComplete(() => { callback.SafeInvoke(this); });
		}
	}
}
