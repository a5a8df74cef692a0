// Stand-in only: the host's pointer delivery on the stand-in engine, as Unity's event system and input module do it.
// Each event goes to the nearest GameObject (the target or a parent) with an active, enabled handler for it.
// Screen positions are world coordinates (see Canvas).
using System;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static partial class StandInHost
    {
        // Where a GameObject is on the screen: the centre of its rectangle, or its position as the main camera sees it.
        public static Vector2 ScreenPoint(GameObject go)
        {
            var rt = go.transform as RectTransform;
            if (rt != null) return rt.TransformPoint(rt.rect.center);
            var camera = Camera.main;
            return camera != null ? camera.WorldToScreenPoint(go.transform.position) : go.transform.position;
        }

        // The top-most raycast target at a screen position, or null.
        public static GameObject PointerAt(Vector2 position)
        {
            var hits = new System.Collections.Generic.List<RaycastResult>();
            EventSystem.current.RaycastAll(new PointerEventData { position = position }, hits);
            return hits.Count > 0 ? hits[0].gameObject : null;
        }

        // Press and release on an active GameObject at its centre; true when some handler took an event.
        public static bool Click(GameObject go)
        {
            return go != null && go.activeInHierarchy && Tap(go, ScreenPoint(go));
        }

        // Press and release at a screen position on whatever is top-most there (a press on nothing clears the selection).
        public static GameObject ClickAt(Vector2 position)
        {
            var go = PointerAt(position);
            Tap(go, position);
            return go;
        }

        private static bool Tap(GameObject go, Vector2 position)
        {
            bool down = PointerDown(go, position);
            return PointerUp(go, position) || down;
        }

        // A press: the selection is cleared unless go belongs to the selected control, IPointerDownHandler bubbles up,
        // and the pressed object (or else the nearest click handler) is kept for PointerUp.
        public static bool PointerDown(GameObject go, Vector2 position)
        {
            var es = EventSystem.current;
            var data = es.pointer = new PointerEventData { position = position };
            es.dragging = false;
            if (Handler<Selectable>(go) != es.selected) es.selected = null;
            var target = Handler<IPointerDownHandler>(go);
            Execute<IPointerDownHandler>(target, h => h.OnPointerDown(data));
            es.pressed = target ?? Handler<IPointerClickHandler>(go);
            return target != null;
        }

        // A release over go: IPointerUpHandler on the pressed object, then a click on it when go's click handler is that
        // same object and no drag happened.
        public static bool PointerUp(GameObject go, Vector2 position)
        {
            var es = EventSystem.current;
            var data = es.pointer ?? new PointerEventData { position = position };
            data.delta = position - data.position;
            data.position = position;
            var pressed = es.pressed;
            es.pressed = null;
            es.pointer = null;
            bool up = Execute<IPointerUpHandler>(pressed, h => h.OnPointerUp(data));
            if (es.dragging || pressed == null || Handler<IPointerClickHandler>(go) != pressed) return up;
            return Execute<IPointerClickHandler>(pressed, h => h.OnPointerClick(data)) || up;
        }

        // A drag from go's centre by delta: press, begin drag, one drag event a frame for `steps` frames, release, end drag.
        // The drag events go to the nearest IDragHandler; true when there is one.
        public static bool Drag(GameObject go, Vector2 delta, int steps = 5)
        {
            return go != null && go.activeInHierarchy && Drag(go, ScreenPoint(go), delta, steps, null);
        }

        // A finger put down at a screen position, moved by delta over `steps` frames and lifted: the game's touch input
        // sees it Began, Moved and Ended, and the UI under it a drag.
        public static void Swipe(Vector2 position, Vector2 delta, int steps = 5)
        {
            SetTouch(0, position, TouchPhase.Began);
            Frame();
            Drag(PointerAt(position), position, delta, steps, p => SetTouch(0, p, TouchPhase.Moved));
            SetTouch(0, position + delta, TouchPhase.Ended);
            Frame();
        }

        private static bool Drag(GameObject go, Vector2 start, Vector2 delta, int steps, Action<Vector2> move)
        {
            PointerDown(go, start);
            var es = EventSystem.current;
            var data = es.pointer;
            var target = Handler<IDragHandler>(go);
            es.dragging = true;
            Execute<IBeginDragHandler>(target, h => h.OnBeginDrag(data));
            for (int i = 0; i < steps; i++)
            {
                data.delta = delta / steps;
                data.position += data.delta;
                Execute<IDragHandler>(target, h => h.OnDrag(data));
                move?.Invoke(data.position);
                Frame();
            }
            PointerUp(go, data.position);
            es.dragging = false;
            Execute<IEndDragHandler>(target, h => h.OnEndDrag(data));
            return target != null;
        }

        // Typing into an active, interactable InputField (on go or its children) and closing the keyboard: onEndEdit fires.
        public static bool EnterText(GameObject go, string text)
        {
            var field = go.GetComponentInChildren<InputField>();
            if (field == null || !field.Usable) return false;
            field.ActivateInputField();
            field.text = text;
            field.onEndEdit.Invoke(field.text);
            return true;
        }

        private static GameObject Handler<T>(GameObject go)
        {
            for (var t = go != null ? go.transform : null; t != null; t = t.parent)
                if (Handlers<T>(t.gameObject).Any()) return t.gameObject;
            return null;
        }

        private static T[] Handlers<T>(GameObject go)
        {
            if (go == null) return new T[0];
            return go.GetComponents(typeof(T)).Where(c => c is Behaviour b ? b.isActiveAndEnabled : go.activeInHierarchy).Cast<T>().ToArray();
        }

        // Calls every handler of T on go; exceptions are logged, as Unity does.
        private static bool Execute<T>(GameObject go, Action<T> call)
        {
            var list = Handlers<T>(go);
            foreach (var h in list)
            {
                try { call(h); }
                catch (Exception e) { Debug.LogException(e); }
            }
            return list.Length > 0;
        }
    }
}
