/*
 * Base for scene objects the player drags with a pointer. During a drag, the object follows the
 * pointer on a fixed depth plane; when the drag ends, a return sequence runs and then the looping
 * idle animation restarts. A drag counter and an active flag tell subclasses whether this is the
 * first begin or the last end, and the finger-follow controller is blocked for the length of the
 * drag. Init must run before the first drag, since it captures the return position, drag depth and
 * camera distance and starts the idle animation; subclasses supply the tweens through the virtual
 * sequence methods.
 */
using System;
using Animation.Character;
using Config.MyBearConfig.Coins;
using DG.Tweening;
using MyBear.Animation.Character;
using MyBear.GameState;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.EventSystems;

namespace MyBear.UI.View.Bathroom
{
	public class DraggableObject : SceneObject, IDragHandler, IBeginDragHandler, IEndDragHandler, IEventSystemHandler
	{
		protected enum InitType
		{
			Rotatable,
			Moveable
		}

		private CharacterAnimationController _character;

		private Action<CoinsReward.Type, float> _rewardCallback;

		private InitType _type;

		private Sequence _returnSeq;

		private Sequence _initSeq;

		private Vector3 _worldPosOnDrag;

		private Vector3 _returnPos;

		private Vector3 _returnRotation;

		private float _distanceToCamera;

		private float _depthOfDrag;

		private int _drags;

		private bool _isActive;

		/// <summary>
		/// Set by subclasses to keep the idle animation from restarting after the return.
		/// </summary>
		protected bool _blockRotationByTutor;

		[Dependency]
		public FingerFollowController FingerFollowController
		{
			get;
			set;
		}

		[Dependency]
		public GameStateProvider GameStateProvider
		{
			get;
			set;
		}

		public bool TutorialComplete
		{
			get
			{
				return GameStateProvider.GameState.TuttorialComplete;
			}
		}

		public bool IsActive
		{
			get
			{
				return _isActive;
			}
		}

		protected int Drags
		{
			get
			{
				return _drags;
			}
		}

		protected bool IsOneBeginDrag
		{
			get
			{
				return _drags == 1;
			}
		}

		protected bool IsOneEndDrag
		{
			get
			{
				return _drags == 0;
			}
		}

		protected CharacterAnimationController Character
		{
			get
			{
				return _character;
			}
		}

		protected Vector3 WorldPosOnDrag
		{
			get
			{
				return _worldPosOnDrag;
			}
		}

		protected Vector3 LocalPos
		{
			get
			{
				return base.transform.localPosition;
			}
			set
			{
				base.transform.localPosition = value;
			}
		}

		protected Vector3 ReturnPos
		{
			get
			{
				return _returnPos;
			}
			set
			{
				_returnPos = value;
			}
		}

		protected Vector3 ReturnRotation
		{
			get
			{
				return _returnRotation;
			}
			set
			{
				_returnRotation = value;
			}
		}

		protected Action<CoinsReward.Type, float> RewardCallback { get; set; }

		protected Vector3 IdleShift { get; set; }

		protected float ReturnTime { get; set; }

		protected float IdleTime { get; set; }

		public virtual void OnDrag(PointerEventData eventData)
		{
			if (_isActive)
			{
				// The z is overwritten with the depth captured in Init, so the object moves only
				// in its starting plane.
				_worldPosOnDrag = GetWorldPosFromScreenPos(eventData.position, _distanceToCamera);
				_worldPosOnDrag.z = _depthOfDrag;
				base.transform.position = _worldPosOnDrag;
			}
		}

		public virtual void OnBeginDrag(PointerEventData eventData)
		{
			_isActive = true;
			// The count is reset before it is incremented, so it is always 1 here and
			// IsOneBeginDrag always holds right after this method.
			_drags = 0;
			_drags++;
			if (IsOneBeginDrag)
			{
				// Stops any running return or idle tween so it does not fight the pointer.
				_returnSeq.Kill();
				_returnSeq = null;
				KillInitSequence();
				FingerFollowController.BlockDrag(true);
			}
		}

		public virtual void OnEndDrag(PointerEventData eventData)
		{
			// After a single begin, this brings the count to 0. A second end without a new begin
			// would make it -1, and IsOneEndDrag would then be false.
			_drags--;
			if (IsOneEndDrag)
			{
				_isActive = false;
				_returnSeq = GetReturnSequence();
				FingerFollowController.BlockDrag(false);
			}
		}

		protected void KillInitSequence()
		{
			_initSeq.Kill();
			_initSeq = null;
		}

		protected virtual void Init(InitType initType)
		{
			_character = UnityEngine.Object.FindObjectOfType<CharacterAnimationController>();
			_returnPos = LocalPos;
			_returnRotation = Vector3.zero;
			_type = initType;
			_depthOfDrag = base.transform.position.z;
			// Camera z minus object z, passed as the screen-point depth in
			// GetWorldPosFromScreenPos.
			_distanceToCamera = Camera.main.transform.position.z - _depthOfDrag;
			_initSeq = GetInitSequence(base.transform, Vector3.zero);
		}

		protected virtual Sequence GetReturnSequence()
		{
			return DOTween.Sequence().OnComplete(OnReturnSequenceCompleted);
		}

		protected virtual Sequence GetInitSequence(Transform target, Vector3 startPos)
		{
			Sequence sequence = DOTween.Sequence();
			// Each tween goes to its end and back (two yoyo loops), so one cycle is +IdleShift and
			// back, then -IdleShift and back, taking 4 × IdleTime; the sequence loops until it is
			// killed.
			sequence.Append(GetInitTween(target, startPos + IdleShift, IdleTime));
			sequence.Append(GetInitTween(target, startPos - IdleShift, IdleTime));
			sequence.SetLoops(-1);
			return sequence;
		}

		private Tweener GetInitTween(Transform target, Vector3 endPos, float time)
		{
			if (_type == InitType.Rotatable)
			{
				// Rotatable objects read the end value as Euler angles, and movable ones as a
				// local position.
				return target.DOLocalRotate(endPos, time).SetEase(Ease.Linear).SetLoops(2, LoopType.Yoyo);
			}
			return target.DOLocalMove(endPos, time).SetEase(Ease.Linear).SetLoops(2, LoopType.Yoyo);
		}

		private void OnReturnSequenceCompleted()
		{
			if (!_blockRotationByTutor)
			{
				StartSequence();
			}
		}

		public void StartSequence()
		{
			_initSeq = GetInitSequence(base.transform, Vector3.zero);
		}

		private Vector3 GetWorldPosFromScreenPos(Vector2 screenPos, float distanceToCamera)
		{
			Vector3 screenPoint = screenPos;
			screenPoint.z = distanceToCamera;
			return Camera.main.ScreenToWorldPoint(screenPoint);
		}
	}
}
