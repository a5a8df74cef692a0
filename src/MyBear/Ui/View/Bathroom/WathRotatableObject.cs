/*
 * A draggable bathroom object that rotates in idle and has a serialized return pose and height
 * border. While dragged it is shifted along negative z and held at or above the border. Its init
 * sequence is an endless idle rotation, killed at once when the tutorial is complete. Init also
 * finds the scene's CleanEffect and hides it, and subclasses reach it through CleanFx.
 */
using UnityEngine;
using DG.Tweening;
using MyBear.Enviroment;
using MyBear.Ui.View.Bathroom;
using UnityEngine.EventSystems;

namespace MyBear.UI.View.Bathroom
{
    public class WathRotatableObject : RotatableObject
    {
        [SerializeField]
        private float _borderY;
        [SerializeField]
        private Vector3 _retPos;
        [SerializeField]
        private Vector3 _retRotation;
        [SerializeField]
		private Vector3 _idleRotate;
        [SerializeField]
        private GameObject _shadow;
        [SerializeField]
        private float _dragShiftZ;



        private CleanEffect _cleanEffect;

        protected CleanEffect CleanFx { get { return _cleanEffect; } }
			

        /// <summary>
        /// Captures the current pose as the return pose. Init copies _retPos and _retRotation into
        /// ReturnPos and ReturnRotation.
        /// </summary>
        public void SetReturnPos()
        {
            _retPos = transform.position;
        }

        public void SetReturnRotation()
        {
            _retRotation = MeshTransform.localEulerAngles;
        }

        public override void OnBeginDrag(PointerEventData eventData)
        {
            base.OnBeginDrag(eventData);
            
			if (!IsOneBeginDrag)
				return;

            _shadow.SetActive(false);
        }

        public override void OnDrag(PointerEventData eventData)
        {
			if (!IsActive)
                return;

			base.OnDrag(eventData);
            
			// The offset is applied after the base drag move on every drag frame.
			transform.position -= new Vector3(0.0f, 0.0f, _dragShiftZ);
			// At the border, y is clamped and the object is rotated.
			if (LocalPos.y < _borderY)
            {
                var pos = LocalPos;
                pos.y = _borderY;
                LocalPos = pos;
                Rotate();
            }
        }
         		
		protected override Sequence GetInitSequence(Transform target, Vector3 startPos)
		{
			Sequence seq = DOTween.Sequence();
			seq.Insert(0, MeshTransform.DOLocalRotate(LocalRot + IdleShift, IdleTime, RotateMode.FastBeyond360)
						.SetEase(Ease.Linear));
			// Loops forever (-1), so it only stops when KillInitSequence runs.
			seq.SetLoops(-1);
			return seq;
		}

		public void KillInitSequenceTutor()
        {
            KillInitSequence();
        }
		
		protected override void Init(InitType initType)
		{
			_cleanEffect = FindObjectOfType<CleanEffect>();
            _cleanEffect.ShowCleanEffect(false);
            // Set before base.Init, so the idle sequence built there uses the serialized rotation.
            IdleShift = _idleRotate;
			base.Init(initType);
            // Assigned after base.Init, so the serialized return pose is what stays in effect.
            ReturnPos =_retPos;
            ReturnRotation = _retRotation;
            if (TutorialComplete)
            {
                KillInitSequence();
            }
        }
    }
}
