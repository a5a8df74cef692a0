/*
 * Drives the vacuum tool. Dragging it turns on its sweeper, animation and sound, and purity is
 * restored per face object sucked in rather than by distance. Init works out the cleaner's half of
 * face purity, decides how many face objects to spawn and what each is worth, then has
 * FaceObjectsPlace spawn them with OnFaceObjectDestroy as the callback. GiveBrush must be called
 * before any drag, because the drag handlers ignore input while the brush is active. When the
 * remaining amount reaches zero, it pays a reward, sends a stat event and fires Complete.
 */
using System;
using Animation.Character;
using Config.MyBearConfig.Bathroom;
using Config.MyBearConfig.Coins;
using DRARITEC.Audio;
using DRARITEC.Unity.AnimationUtils;
using MyBear.Extension;
using MyBear.GameState;
using MyBear.Stat;
using Tutorial;
using UI.View.Bathroom;
using UnityDI;
using UnityEngine;
using UnityEngine.EventSystems;

namespace MyBear.UI.View.Bathroom
{
	public class Cleaner : WathRotatableObject, ITutorialObject, ISoundPlayer
	{
		private const string CleanerEvent = "BathRoom_Washstand_Vacuum_max";

		/// <summary>
		/// Animator parameter for the cleaner's own on state, separate from the character's "Vac"
		/// flag.
		/// </summary>
		private const string IsOn = "On";

		private const int MaxPurity = 50;

		[SerializeField]
		private WathSweeper _sweeper;

		[SerializeField]
		private Transform _swampPoint;

		[SerializeField]
		private Transform _swampFx;

		[SerializeField]
		private Animator _cleanerAnimator;

		private Brush _brush;

		private ParticleSystem _swampParticles;

		private FaceObjectsPlace _faceObjectsPlace;

		private AnimatorStateHandler _cleanerHandler;

		private float _experience;

		private int _startPurity;

		private int _leftToRestore;

		private int _faceObjectPurity;

		public Vector3 StartTutorPos
		{
			get
			{
				return base.transform.position;
			}
		}

		public Vector3 EndTutorPos
		{
			get
			{
				return base.transform.position;
			}
		}

		/// <summary>
		/// Local position that face objects use as the end point of their suck-in move.
		/// </summary>
		public Vector3 SwampPoint
		{
			get
			{
				return _swampPoint.transform.localPosition;
			}
		}

		public event Action<bool> Use;

		public event Action Complete;

		public void Init(BathroomConfig config, Action<CoinsReward.Type, float> rewardCallBack)
		{
			_cleanerHandler = new AnimatorStateHandler(_cleanerAnimator, null);
			_faceObjectsPlace = UnityEngine.Object.FindObjectOfType<FaceObjectsPlace>();
			_experience = (base.GameStateProvider.GameState.TuttorialComplete ? config.CleanerExperience : config.CleanerTutorExperience);
			base.HeadCenter = _faceObjectsPlace.transform;
			base.RewardCallback = rewardCallBack;
			base.IdleTime = config.CleanerRollTime;
			base.ReturnTime = config.CleanerReturnTime;
			int maxFaceObjects = _faceObjectsPlace.MaxFaceObjects;
			// Unlike the brush, which rounds its share up, this truncates: purity 37 gives 18,
			// which leaves 32 to restore.
			int cleanerPurity = (int)(base.GameStateProvider.PurityFace.Value / 2f);
			base.GameStateProvider.PurityFace.ValueCleaner = cleanerPurity;
			_startPurity = (_leftToRestore = MaxPurity - cleanerPurity);
			// The number of objects scales with the missing fraction. With 10 places and 32
			// missing, ceil(320/50) = 7 objects are spawned, each worth ceil(32/7) = 5, and the
			// last is clamped to the 2 still left. While the cleaner's share is not negative, the
			// count never exceeds the number of places.
			int faceObjectCount = Mathf.CeilToInt((float)(_leftToRestore * maxFaceObjects) / MaxPurity);
			_faceObjectPurity = Mathf.CeilToInt((float)_leftToRestore / faceObjectCount);
			_faceObjectsPlace.Init(config, faceObjectCount, OnFaceObjectDestroy);
			_faceObjectsPlace.EnableZone(isOn: false);
			_swampParticles = _swampFx.GetComponent<ParticleSystem>();
			SetSwampParticlesActive(_swampParticles, isOn: false);
			Init(DraggableObject.InitType.Rotatable);
		}

		public void GiveBrush(Brush brush)
		{
			_brush = brush;
		}

		public override void OnBeginDrag(PointerEventData eventData)
		{
			if (_brush.IsActive)
			{
				return;
			}
			base.OnBeginDrag(eventData);
			if (base.IsOneBeginDrag)
			{
				// The sweeper is shown only for the length of a drag.
				_sweeper.gameObject.SetActive(true);
				_cleanerHandler[IsOn] = true;
				_faceObjectsPlace.EnableZone(isOn: true);
				this.Use.SafeInvoke(true);
				PlaySound(Sound.SFX0035_CleanVac);
			}
		}

		public override void OnDrag(PointerEventData eventData)
		{
			if (!_brush.IsActive && base.IsActive)
			{
				base.OnDrag(eventData);
				// Particles and both animator flags follow whether the sweeper is under the face;
				// unlike the brush, the sound plays for the whole drag.
				SetSwampParticlesActive(_swampParticles, _sweeper.IsUnderFace);
				if (_cleanerHandler[IsOn] != _sweeper.IsUnderFace)
				{
					_cleanerHandler[IsOn] = _sweeper.IsUnderFace;
				}
				if (base.Character.Handler["Vac"] != _sweeper.IsUnderFace)
				{
					base.Character.Handler["Vac"] = _sweeper.IsUnderFace;
				}
			}
		}

		public override void OnEndDrag(PointerEventData eventData)
		{
			if (_brush.IsActive)
			{
				return;
			}
			base.OnEndDrag(eventData);
			if (base.IsOneEndDrag)
			{
				_faceObjectsPlace.EnableZone(isOn: false);
				_sweeper.gameObject.SetActive(false);
				SetSwampParticlesActive(_swampParticles, isOn: false);
				_cleanerHandler[IsOn] = false;
				base.Character.Handler["Vac"] = false;
				this.Use.SafeInvoke(false);
				StopSound(Sound.SFX0035_CleanVac);
			}
		}

		public void PlaySound(Sound sound)
		{
			sound.Play();
		}

		/// <summary>
		/// Called by each face object when its suck-in tween finishes. It credits purity and
		/// experience while any amount is left, and then destroys the object in every case, even
		/// after the target is reached.
		/// </summary>
		private void OnFaceObjectDestroy(FaceObject faceObject)
		{
			if (_leftToRestore > 0)
			{
				int value = Mathf.Min(_leftToRestore, _faceObjectPurity);
				base.GameStateProvider.PurityFace.SubjectCleaner.OnNext(value);
				base.GameStateProvider.Experience.Subject.OnNext(_experience);
				_leftToRestore -= _faceObjectPurity;
				if (_leftToRestore <= 0)
				{
					// The reward is double the amount to restore, e.g. 64 for 32, and it is paid
					// before Complete fires, the reverse of the brush's order.
					base.RewardCallback.SafeInvoke(CoinsReward.Type.Cleaner, _startPurity * 2);
					StatSender.SendEvent(GameEvents.Soft_Plus, new StatEvent(CleanerEvent));
					this.Complete.SafeInvoke();
					if (base.GameStateProvider.PurityFace.Value >= 100f)
					{
						CleanFx.ShowCleanEffect(true);
					}
					if (!base.GameStateProvider.GameState.TuttorialComplete)
					{
						base._blockRotationByTutor = true;
					}
				}
			}
			_faceObjectsPlace.DestroyFaceObject(faceObject);
		}

		private void SetSwampParticlesActive(ParticleSystem swampParticles, bool isOn)
		{
			if (isOn)
			{
				if (!swampParticles.isPlaying)
				{
					swampParticles.Play(true);
				}
			}
			else if (!swampParticles.isStopped)
			{
				swampParticles.Stop(true);
			}
		}

		private void StopSound(Sound sound)
		{
			sound.Stop();
		}
	}
}
