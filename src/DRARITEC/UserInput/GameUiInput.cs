/*
 * Full-screen input panel of a game view: reports presses, releases, taps and drags of the pointer, and the
 * two-finger pinch as a zoom, while input is enabled.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace DRARITEC.UserInput
{
    public class GameUiInput : MonoBehaviour, IGameUiInput, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler,
        IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        private bool _enabled = true;
        /// <summary>
        /// Set from drag start to drag end, so a click that ends a drag is not reported as a tap.
        /// Drag start and end are tracked even while input is disabled.
        /// </summary>
        private bool _dragging;

        /// <summary>
        /// Each event starts with an empty handler, so raising it needs no null check.
        /// </summary>
        public event Action<float> OnZoom = z => { };
        public event Action<Vector2, Vector2> OnDrag = (d, p) => { };
        public event Action<Vector2> OnPressDown = p => { };
        public event Action<Vector2> OnPressUp = p => { };
        public event Action<Vector2> OnSingleTap = p => { };

        public void SetInputEnabled(bool inputEnabled)
        {
            _enabled = inputEnabled;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (_enabled) OnPressDown(eventData.position);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (_enabled) OnPressUp(eventData.position);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (_enabled && !_dragging) OnSingleTap(eventData.position);
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            _dragging = true;
        }

        void IDragHandler.OnDrag(PointerEventData eventData)
        {
            // Reported only with fewer than two touches, so a pinch zooms instead of panning.
            if (_enabled && Input.touchCount < 2) OnDrag(eventData.delta, eventData.position);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            _dragging = false;
        }

        private void Update()
        {
            // Zoom needs exactly two touches, so three fingers give none.
            if (!_enabled || Input.touchCount != 2)
            {
                return;
            }

            var first = Input.GetTouch(0);
            var second = Input.GetTouch(1);
            var distance = Vector2.Distance(first.position, second.position);
            // The distance one frame earlier, found by undoing each touch's movement. With fingers
            // at 0 and 100, each moved 10 outward, the previous distance is 80 and the current one
            // 100, so zoom is +20. Fingers moving together give a negative value.
            var previous = Vector2.Distance(first.position - first.deltaPosition, second.position - second.deltaPosition);
            OnZoom(distance - previous);
        }
    }
}
