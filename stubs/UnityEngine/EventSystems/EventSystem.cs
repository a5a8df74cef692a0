// Stand-in for UnityEngine.EventSystems (Unity UI): handler interfaces, pointer data, raycast results and the event system.
// The host delivers pointer events through StandInHost (StandInHost.Pointer.cs).
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }

    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }

    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }

    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }

    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }

    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public class PointerEventData
    {
        internal PointerEventData() { }

        public Vector2 position { get; set; }

        public Vector2 delta { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }

        public bool isValid { get { return gameObject != null; } }
    }

    public class EventSystem : UIBehaviour
    {
        private static EventSystem _current;
        internal GameObject selected, pressed;
        internal PointerEventData pointer;
        internal bool dragging;

        static EventSystem() { StandInHost.ResetHooks += () => _current = null; }

        // The scene's event system; one is made when the game asks and the scene has none.
        public static EventSystem current
        {
            get
            {
                if (_current == null) _current = FindObjectOfType<EventSystem>() ?? new GameObject("EventSystem").AddComponent<EventSystem>();
                return _current;
            }
        }

        public GameObject currentSelectedGameObject { get { return selected; } }

        // Active, enabled raycast-target graphics under the position, top-most first: a higher canvas sorting order,
        // then later in the hierarchy (drawn later) wins.
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            var hits = FindObjectsOfType<Graphic>().Where(g => g.isActiveAndEnabled && g.raycastTarget && g.Contains(eventData.position)).ToList();
            raycastResults.AddRange(hits.Select((g, i) => new { g, i }).OrderByDescending(h => Canvas.OrderOf(h.g.transform))
                .ThenByDescending(h => h.i).Select(h => new RaycastResult { gameObject = h.g.gameObject }));
            // Behind the UI, the 3D colliders the main camera sees, nearest first (a physics raycaster on the main camera).
            var camera = Camera.main;
            if (camera != null)
                raycastResults.AddRange(Physics.RaycastAll(camera.ScreenPointToRay(eventData.position), Mathf.Infinity)
                    .Where(h => (camera.cullingMask & (1 << h.collider.gameObject.layer)) != 0)
                    .Select(h => new RaycastResult { gameObject = h.collider.gameObject }));
        }
    }
}
