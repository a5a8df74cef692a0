/*
 * Turns clicks on a body part into animator parameters, cycling through the configured names in
 * order. If an activation parameter is set, the collider is enabled each frame only while that
 * animator bool is true, or only while it is false when inverted. Clicks are ignored while the
 * shared Block is set, and a ContinueAnimation on the same object is told about each click first.
 */
using System.Collections.Generic;
using DRARITEC.Generic.Extensions;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Animation.Character
{
    public class BodyPartAnimation : BodyAnimationController, IPointerClickHandler
    {
        [SerializeField] private bool _invert;
        [SerializeField] private string _activation;

        [SerializeField] private string[] _params;

        private Collider _collider;
        
        private Queue<string> _paramQueue;

        private ContinueAnimation _continueAnimation;

        public override void Awake()
        {
            
            _continueAnimation = GetComponent<ContinueAnimation>();
            if (_activation.IsNotEmpty())
            {
                // The collider is fetched only when an activation parameter is set, which is the
                // only case where Update uses it.
                _collider = GetComponent<Collider>();
            }
            
            // The queue rotates: each click dequeues the front name and enqueues it again at the
            // back, so params A, B, C fire A, B, C, A and so on.
            _paramQueue = new Queue<string>(_params);
        }

        private void Update()
        {
            if (!_activation.IsNotEmpty())
            {
                return;
            }
            if (_invert)
            {
                _collider.enabled = !BaseController.Handler[_activation];
            }
            else
            {
                _collider.enabled = BaseController.Handler[_activation];
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (Block)
            {
                return;
            }
            if (_continueAnimation != null)
            {
                // Called before PrevClick is overwritten below, so ContinueAnimation compares
                // against the part clicked previously.
                _continueAnimation.CheckContinue(this);
            }
            PrevClick = this;
            string type = _paramQueue.Dequeue();
            BaseController.Handler[type] = true;
            CharacterAnimationController aController = BaseController as CharacterAnimationController;
            if (aController != null)
            {
                // Only a CharacterAnimationController raises the click event; other controllers
                // just get the parameter set.
                aController.RaiseBodyPartClick();
            }
            _paramQueue.Enqueue(type);
        }
    }
}
