/*
 * A dirt object on the face that reacts to the vacuum. When a collider belonging to a Cleaner
 * enters its trigger, it starts a shake tween and sets a fear animation; the shake is cancelled if
 * the cleaner leaves or stops being active. If the shake runs its full time, the object is
 * reparented to the cleaner, shrinks and flies to the swamp point, and then reports itself through
 * the callback from Init, which in the Cleaner credits purity and destroys it.
 */
using System;
using Config.MyBearConfig.Bathroom;
using Config.MyBearConfig.Coins;
using DG.Tweening;
using DRARITEC.Audio;
using DRARITEC.Unity.AnimationUtils;
using MyBear.Extension;
using MyBear.GameState;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace MyBear.UI.View.Bathroom
{
	public class FaceObject : SceneObject, ISoundPlayer
	{
		private const string Flying = "Flying";

		private const string Fear = "Fear";

		/// <summary>
		/// Defaults to an empty delegate until Init replaces it.
		/// </summary>
		private Action<FaceObject> _onFaceObjectDestroy = delegate
		{
		};

		private AnimatorStateHandler _handler;

		private Animator _animator;

		private Tweener _shaker;

		private float _shakeTime;

		private float _swampTime;

		[Dependency]
		public GameStateProvider GameStateProvider
		{
			get;
			set;
		}

		public void Init(BathroomConfig config, Action<FaceObject> onFaceObjectDestroy)
		{
			_onFaceObjectDestroy = onFaceObjectDestroy;
			// Tutorial and normal play use separate shake and swamp durations.
			_shakeTime = (GameStateProvider.GameState.TuttorialComplete ? config.CleanerShakeTime : config.CleanerShakeTimeTutor);
			_swampTime = (GameStateProvider.GameState.TuttorialComplete ? config.CleanerSwampTime : config.CleanerSwampTimeTutor);
			_animator = GetComponentInChildren<Animator>();
			// The animator is optional, and every use of _handler checks it for null.
			if (_animator != null)
			{
				_handler = new AnimatorStateHandler(_animator, null);
			}
		}

		public void PlaySound(Sound sound)
		{
			sound.Play();
		}

		private void OnTriggerEnter(Collider coll)
		{
			Cleaner cleaner = coll.GetComponentInParent<Cleaner>();
			if (cleaner != null)
			{
				_shaker = GetShakeTweener(cleaner);
				if (_handler != null)
				{
					_handler[Fear] = true;
				}
				// Checked on every tween update, so releasing the cleaner mid-shake cancels the
				// suck-in even without a trigger exit.
				_shaker.OnUpdate(delegate
				{
					if (!cleaner.IsActive)
					{
						if (_handler != null)
						{
							_handler[Fear] = false;
						}
						_shaker.Kill();
						_shaker = null;
					}
				});
			}
		}

		private void OnTriggerExit(Collider coll)
		{
			Cleaner cleaner = coll.GetComponentInParent<Cleaner>();
			if (cleaner != null && _shaker != null)
			{
				if (_handler != null)
				{
					_handler[Fear] = false;
				}
				_shaker.Kill();
				_shaker = null;
			}
		}

		private void OnShakeCompleted(Cleaner cleaner)
		{
			if (cleaner != null)
			{
				if (_handler != null)
				{
					_handler[Flying] = true;
				}
				_shaker.Kill();
				_shaker = null;
				// worldPositionStays keeps the object where it is on screen while it starts
				// following the cleaner.
				base.transform.SetParent(cleaner.transform, worldPositionStays: true);
				Sequence sequence = DOTween.Sequence();
				// Shrink and move both start at time 0 and share _swampTime, so the object
				// vanishes as it reaches the swamp point.
				sequence.Insert(0f, base.transform.DOScale(Vector3.zero, _swampTime).SetEase(Ease.InQuint));
				sequence.Insert(0f, base.transform.DOLocalMove(cleaner.SwampPoint, _swampTime).SetEase(Ease.InQuint));
				sequence.OnComplete(delegate
				{
					_onFaceObjectDestroy.SafeInvoke(this);
				});
				PlaySound(Sound.SFX0047_Vac);
			}
		}

		private Tweener GetShakeTweener(Cleaner cleaner)
		{
			return base.transform.DOShakeRotation(_shakeTime, Vector3.zero, 0, 0f, false).OnComplete(delegate
			{
				OnShakeCompleted(cleaner);
			});
		}
	}
}
