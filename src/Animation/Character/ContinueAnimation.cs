/*
 * Counts repeated clicks on the same body part and, once the count reaches _tapCount, fires a
 * continuation trigger. Entering the named continuation state sets its state trigger, clears the
 * continuation trigger, and sets the shared Block so that every body part ignores clicks. Leaving
 * that state clears the state trigger and the block. BodyPartAnimation calls CheckContinue on each
 * click.
 */
using MyBear;
using MyBear.Character;
using MyBear.Enums;
using MyBear.Environment;
using MyBear.Ui;
using UniRx;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.EventSystems;
using MyBear.Animation.Character;
using MyBear.GameState;
using UnityEngine.Experimental.PlayerLoop;
using PointerEventData = UnityEngine.EventSystems.PointerEventData;

namespace Animation.Character
{
    public class ContinueAnimation : BodyAnimationController
    {
        [SerializeField]
        private string _continueTrigger;
        
        [SerializeField]
        private string _continueStateName;
        
        [SerializeField]
        private string _continueStateTrigger;
        
        private int _currentTapCount;

        [SerializeField]
        private int _tapCount = 3;
        
        public void CheckContinue(BodyAnimationController ctrl)
        {
            if (Block)
            {
                return;
            }
            // The count is 0 on the first click of a new part, so with _tapCount 3 the trigger
            // fires on the fourth consecutive click on the same part.
            if (PrevClick == ctrl)
            {
                _currentTapCount++;
            }
            else
            {
                _currentTapCount = 0;
            }
            // BodyPartAnimation sets PrevClick to itself right after this call returns.
            PrevClick = this;
            if (_currentTapCount == _tapCount)
            {
                _currentTapCount = 0;
                BaseController.Handler[_continueTrigger] = true;
                // The enter and leave handlers are registered on the first trigger; HasHandler
                // keeps later triggers from adding duplicates.
                if (!BaseController.Handler.HasHandler(_continueStateName, SetEnterTrigger))
                {
                    BaseController.Handler.AddEnterHandler(_continueStateName, SetEnterTrigger);
                }
                if (!BaseController.Handler.HasHandler(_continueStateName, SetLeaveHandler))
                {
                    BaseController.Handler.AddLeaveHandler(_continueStateName, SetLeaveHandler);
                }
                
            }
        }

        private void SetEnterTrigger()
        {
            BaseController.Handler[_continueStateTrigger] = true;
            BaseController.Handler[_continueTrigger] = false;
            Block = true;
        }

        private void SetLeaveHandler()
        {
            BaseController.Handler[_continueStateTrigger] = false;
            Block = false;
        }
    }
}
