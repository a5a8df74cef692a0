/*
 * Turns a mouse drag into a normalized joystick direction, polled every frame through a UniRx
 * update stream set up in the constructor. The press point acts as a floating anchor that follows
 * the cursor once the drag passes 100 pixels, and small per-axis offsets are ignored.
 */
using System;
using UnityEngine;

using UniRx;

namespace MyBear.Minigames
{
    public class MouseLabyrinthControl : LabyrinthControl, ILabyrinthControl
    {
        private bool _isPointerDown;

        private Vector2 _startDragPosition;
        private Vector2 _currentDragPosition;

        public Vector2 JoystickVector { get; private set; }

        public MouseLabyrinthControl()
            : base ()
        {
            Observable.EveryUpdate()
                .Subscribe(_ => Update());
        }

        public void Update() 
        {
            if (Input.GetMouseButtonDown (0)) 
            {
                this._isPointerDown = true;
                this._startDragPosition = Input.mousePosition;
            }
            if (Input.GetMouseButtonUp (0)) 
            {
                this._isPointerDown = false;
                this.JoystickVector = Vector2.zero;
            }
            if (_isPointerDown) 
            {
                _currentDragPosition = Input.mousePosition;
                Vector2 dragAmount = _currentDragPosition - _startDragPosition;
                // Past 100 pixels (10000 squared), the anchor is pulled to exactly 100 pixels
                // behind the cursor. For example, a start of (0, 0) and a cursor at (300, 0) move
                // the start to (200, 0).
                if (Vector2.SqrMagnitude (dragAmount) > 10000f) {
                    _startDragPosition += dragAmount - dragAmount.normalized * 100f;
                }
            }
            Debug.DrawLine (_startDragPosition, _currentDragPosition, Color.cyan);
            var dragDirection = _currentDragPosition - _startDragPosition;
            // Axes under 6 pixels are zeroed as a dead zone, so a drag of (50, 4) yields (1, 0).
            if (Mathf.Abs (dragDirection.x) < 6f) {
                dragDirection.x = 0;
            }
            if (Mathf.Abs (dragDirection.y) < 6f) {
                dragDirection.y = 0;
            }
            this.JoystickVector = _isPointerDown ? dragDirection.normalized : Vector2.zero;
        }

        public void Reset()
        {
            // Makes the stored drag zero length; while the button is held, the next Update reads
            // the cursor again.
            _currentDragPosition = _startDragPosition;
        }
    }
}
