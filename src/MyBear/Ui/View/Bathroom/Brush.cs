/*
 * Drives the brush tool used on the character's face. While it is dragged over the face, it runs
 * dust particles, a sound and a character animation flag, and each BrushDistance of pointer travel
 * restores one step of face purity and grants experience. Init splits the brush's missing share of
 * purity into steps taken from config. GiveCleaner must be called before any drag, because every
 * drag handler reads the cleaner and ignores input while the cleaner is in use. When nothing is
 * left to restore, it fires Complete, pays a reward and sends a stat event.
 */
using System;
using Config.MyBearConfig.Bathroom;
using Config.MyBearConfig.Coins;
using DRARITEC.Audio;
using MyBear.Extension;
using MyBear.Stat;
using Tutorial;
using UI.View.Bathroom;
using UnityEngine;
using UnityEngine.EventSystems;

namespace MyBear.UI.View.Bathroom
{
	public class Brush : WathRotatableObject, ITutorialObject, ISoundPlayer
	{
		private const string BrushEvent = "BathRoom_Washstand_Brush_max";

		/// <summary>
		/// The brush's share is capped at 50, half of the 100 that face purity is checked against
		/// below.
		/// </summary>
		private const int MaxPurity = 50;

		[SerializeField]
		private WathSweeper _sweeper;

		[SerializeField]
		private Transform _dustFx;

		private Cleaner _cleaner;

		private ParticleSystem _dustParticles;

		private FaceObjectsPlace _faceObjectsPlace;

		private int _startPurity;

		private int _leftToRestore;

		private int _purityStep;

		private float _experience;

		private float _stepDistance;

		/// <summary>
		/// Pointer travel gathered while the brush is under the face since the last step; reset to
		/// zero on each step.
		/// </summary>
		private float _currentDistance;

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

		public event Action<bool> Use;

		public event Action Complete;

		public void Init(BathroomConfig config, Action<CoinsReward.Type, float> rewardCallback)
		{
			_experience = (base.GameStateProvider.GameState.TuttorialComplete ? config.BrushExperience : config.BrushTutorExperience);
			_stepDistance = config.BrushDistance;
			_faceObjectsPlace = UnityEngine.Object.FindObjectOfType<FaceObjectsPlace>();
			base.HeadCenter = _faceObjectsPlace.transform;
			base.RewardCallback = rewardCallback;
			base.IdleTime = config.BrushRollTime;
			base.ReturnTime = config.BrushReturnTime;
			// Example: face purity 37 gives ceil(18.5) = 19 for the brush, so 31 is left to
			// restore. With BrushMaxSteps 4, the step is ceil(31/4) = 8, restored as 8, 8, 8 and a
			// final Min-clamped 7.
			int brushPurity = Mathf.CeilToInt(base.GameStateProvider.PurityFace.Value / 2f);
			base.GameStateProvider.PurityFace.ValueBrush = brushPurity;
			_startPurity = (_leftToRestore = MaxPurity - brushPurity);
			_purityStep = Mathf.CeilToInt((float)_leftToRestore / config.BrushMaxSteps);
			_dustParticles = _dustFx.GetComponent<ParticleSystem>();
			SetDustParticlesActive(_dustParticles, isOn: false);
			_faceObjectsPlace.EnableZone(isOn: false);
			// Called last so that IdleTime is already set when the idle animation is built.
			Init(DraggableObject.InitType.Rotatable);
		}

		public void GiveCleaner(Cleaner cleaner)
		{
			_cleaner = cleaner;
		}

		public override void OnBeginDrag(PointerEventData eventData)
		{
			// The brush and the cleaner exclude each other, so a drag is ignored while the cleaner
			// is active.
			if (_cleaner.IsActive)
			{
				return;
			}
			base.OnBeginDrag(eventData);
			if (base.IsOneBeginDrag)
			{
				_faceObjectsPlace.EnableZone(isOn: true);
				this.Use.SafeInvoke(true);
			}
		}

		public override void OnDrag(PointerEventData eventData)
		{
			if (!_cleaner.IsActive && base.IsActive)
			{
				base.OnDrag(eventData);
				// Dust shows only while the brush is over the face and purity is still left to
				// restore.
				bool showDust = _sweeper.IsUnderFace && _leftToRestore > 0;
				SetDustParticlesActive(_dustParticles, showDust);
				// The animator flag and the sound are touched only when the under-face state
				// changes, so the sound is not restarted every frame.
				if (base.Character.Handler["Brush"] != _sweeper.IsUnderFace)
				{
					base.Character.Handler["Brush"] = _sweeper.IsUnderFace;
					if (_sweeper.IsUnderFace)
					{
						PlaySound(Sound.SFX0036_CleanBrush);
					}
					else
					{
						StopSound(Sound.SFX0036_CleanBrush);
					}
				}
				if (!_sweeper.IsUnderFace)
				{
					return;
				}
				_currentDistance += eventData.delta.magnitude;
				// Distance counts only while the brush is under the face; any travel past the step
				// is dropped by the reset below.
				if (!(_currentDistance >= _stepDistance))
				{
					return;
				}
				_currentDistance = 0f;
				if (_leftToRestore <= 0)
				{
					return;
				}
				if (_leftToRestore > 0)
				{
					// Min clamps the last step so no more than the remaining amount is reported;
					// _leftToRestore itself may drop below zero, which the <= 0 checks treat as
					// done.
					int value = Mathf.Min(_leftToRestore, _purityStep);
					base.GameStateProvider.PurityFace.SubjectBrush.OnNext(value);
					base.GameStateProvider.Experience.Subject.OnNext(_experience);
					_leftToRestore -= _purityStep;
					if (_leftToRestore <= 0)
					{
						this.Complete.SafeInvoke();
						// The reward is twice the amount restored, e.g. 31 restored pays 62.
						base.RewardCallback.SafeInvoke(CoinsReward.Type.Brush, _startPurity * 2);
						StatSender.SendEvent(GameEvents.Soft_Plus, new StatEvent(BrushEvent));
						if (base.GameStateProvider.PurityFace.Value >= 100f)
						{
							CleanFx.ShowCleanEffect(true);
						}
						if (!base.GameStateProvider.GameState.TuttorialComplete)
						{
							// During the tutorial, this keeps the idle animation from restarting
							// after the return.
							base._blockRotationByTutor = true;
						}
					}
				}
			}
		}

		public override void OnEndDrag(PointerEventData eventData)
		{
			if (_cleaner.IsActive)
			{
				return;
			}
			base.OnEndDrag(eventData);
			if (base.IsOneEndDrag)
			{
				_faceObjectsPlace.EnableZone(isOn: false);
				SetDustParticlesActive(_dustParticles, isOn: false);
				base.Character.Handler["Brush"] = false;
				this.Use.SafeInvoke(false);
				StopSound(Sound.SFX0036_CleanBrush);
			}
		}

		public void PlaySound(Sound sound)
		{
			sound.Play();
		}

		private void SetDustParticlesActive(ParticleSystem dustParticles, bool isOn)
		{
			if (isOn)
			{
				if (!dustParticles.isPlaying)
				{
					dustParticles.Play(true);
				}
			}
			else if (!dustParticles.isStopped)
			{
				dustParticles.Stop(true);
			}
		}

		private void StopSound(Sound sound)
		{
			// Stops only if the sound is playing, so ending a drag that never reached the face
			// leaves the sound alone.
			if (sound.IsPlaying())
			{
				sound.Stop();
			}
		}
	}
}
