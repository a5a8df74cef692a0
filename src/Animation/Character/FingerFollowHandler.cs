/*
 * Polls touch input each frame and feeds FingerFollowController. A touch moving more than 0.2 in a
 * frame starts or continues a drag that follows its last moving position, and the drag ends when
 * the touch is gone. A nearly still touch that hits no selected UI object and no physics collider
 * starts a click-follow, which ends once the touch is gone and at least 0.2 seconds have passed.
 * Nothing is processed while sleeping, or while in bed outside the bedroom.
 */
using System.Linq;
using DRARITEC.Puzzle.UserInput.Eng;
using MyBear;
using MyBear.Animation.Character;
using MyBear.Enums;
using MyBear.GameState;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Experimental.PlayerLoop;
using UnityEngine.UI;

namespace Animation.Character
{
    public class FingerFollowHandler : SceneObject
    {
        [Dependency]
        public FingerFollowController FingerFollowController { get; set; }
        
        [Dependency]
        public IInputController InputController { get; set; }
        
        [Dependency]
        public GameStateProvider GameStateProvider { get; set; }
        
        [Dependency]
        public EnvironmentStateController EnvironmentStateController { get; set; }
        
        private bool _dragging;
        private Vector3 _lastTouchPos;

        private bool _clickStart;
        private float _clickTimer;
        
        void Update () 
        {
            if (GameStateProvider.Sleeping || (EnvironmentStateController.CurrentState != EnviromentEnum.Bedroom && GameStateProvider.InBed))
            {
                return;
            }
            InputController.Update();
            _clickTimer += Time.deltaTime;
            // Only the first touch is considered.
            var touch = InputController.Touches.FirstOrDefault();
            if (touch != null)
            {
                if (touch.DeltaPosition.magnitude>0.2)
                {
                    _dragging = true;
                    // OnBeginDrag is called on every moving frame, not only on the first.
                    FingerFollowController.OnBeginDrag(touch.Position);
                    _lastTouchPos = touch.Position;
                }
            }
            
            if (touch != null)
            {
                // _clickStart keeps a held or repeated still touch from restarting the click; the
                // early return below also skips the end checks for this frame.
                if (touch.DeltaPosition.magnitude<0.2 && !_clickStart)
                {
                    if (EventSystem.current.currentSelectedGameObject != null || Physics.Raycast(Camera.main.ScreenPointToRay(touch.Position)))
                    {
                        return;
                    }
						/*Потрясающие багфиксы : делаем мгновение между этим кликом и следующим. В итоге должны заанимироваться оба*/
                    _clickTimer = 0;
                    _clickStart = true;
                    FingerFollowController.OnClickStart(touch.Position);
                }
            }
            // Requires the touch to be gone, so a still finger keeps the click-follow active.
            if (_clickStart && _clickTimer >= 0.2f && touch == null)
            {
                FingerFollowController.OnClickEnd();
                _clickStart = false;
            }
            if (touch == null && _dragging)
            {
                _dragging = false;
                // A missing touch has no position, so the drag ends at the last recorded moving
                // position.
                FingerFollowController.OnEndDrag(_lastTouchPos);
            }
            if (_dragging)
            {
                // While dragging, the last moving position is followed on every frame, including
                // frames where the touch is still.
                FingerFollowController.OnDrag(_lastTouchPos);    
            }
        }
    }
}
