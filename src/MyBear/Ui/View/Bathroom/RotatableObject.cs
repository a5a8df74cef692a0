/*
 * Adds rotation to the draggable base. While the object is dragged, a separate mesh transform is
 * turned to face away from HeadCenter; on return, position and mesh rotation both tween back over
 * ReturnTime. The idle animation rocks the mesh rather than the root.
 */
using Config.MyBearConfig.Coins;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

namespace MyBear.UI.View.Bathroom
{
	public class RotatableObject : DraggableObject
	{
		[SerializeField]
		private Transform _meshTransform;

		protected Transform MeshTransform
		{
			get
			{
				return _meshTransform;
			}
		}

		protected Vector3 LocalRot
		{
			get
			{
				return _meshTransform.localRotation.eulerAngles;
			}
		}

		protected Transform HeadCenter { get; set; }

		public override void OnBeginDrag(PointerEventData eventData)
		{
			base.OnBeginDrag(eventData);
			if (base.IsOneBeginDrag)
			{
				_meshTransform.localRotation = Quaternion.identity;
			}
		}

		public override void OnDrag(PointerEventData eventData)
		{
			if (base.IsActive)
			{
				base.OnDrag(eventData);
				Rotate();
			}
		}

		protected void Rotate()
		{
			if (HeadCenter != null)
			{
				// Forward points from the head to the object, so the mesh's forward axis faces
				// away from the head; with no HeadCenter, no rotation happens.
				Vector3 forward = base.transform.position - HeadCenter.transform.position;
				Quaternion localRotation = Quaternion.LookRotation(forward);
				_meshTransform.localRotation = localRotation;
			}
		}

		protected override Sequence GetReturnSequence()
		{
			Sequence returnSequence = base.GetReturnSequence();
			// Both tweens start at time 0, so the move and the rotation finish together.
			returnSequence.Insert(0f, base.transform.DOLocalMove(ReturnPos, ReturnTime).SetEase(Ease.Linear));
			returnSequence.Insert(0f, _meshTransform.DOLocalRotate(ReturnRotation, ReturnTime).SetEase(Ease.Linear));
			return returnSequence;
		}

		protected override Sequence GetInitSequence(Transform target, Vector3 startPos)
		{
			// Ignores the given target and start, and rocks the mesh around ReturnRotation
			// instead.
			return base.GetInitSequence(_meshTransform, ReturnRotation);
		}
	}
}
