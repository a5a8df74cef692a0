/*
 * A floating button that opens the debug window when tapped and can be dragged around the screen;
 * a drag cancels the tap. Update keeps the button the last sibling so it draws above the others,
 * unless a DebugView is already last.
 */
namespace MyBear.UI.View.DebugV {
    using MyBear.Ui;
    using UnityDI.SceneObjectBinding;
    using UnityEngine;
    using UnityEngine.EventSystems;

    /// <summary>
    ///     Кнопка открывает Debug вид.
    /// </summary>
    public class DebugButton : SceneObject, IPointerDownHandler, IPointerUpHandler, IDragHandler {
        [UnityDI.Dependency]
        public UiController UiController {
            get; set;
        }

        [SerializeField] private DebugView _debugView;

        private bool _drag;
        private Vector2 _prevPos;

        private void Update() {
            int count = transform.parent.childCount;
            // The button moves to the end only when the last child is not a DebugView, so an open
            // debug window stays above it.
            if (transform.GetSiblingIndex() < count - 1
                && transform.parent.GetChild(count - 1).GetComponent<DebugView>() == null) {
                transform.SetAsLastSibling();
            }
        }

        public void OnPointerDown(PointerEventData eventData) {
            // Each press starts as a tap, and OnDrag sets the flag if the pointer moves.
            _drag = false;
            _prevPos = eventData.position;
        }

        public void OnDrag(PointerEventData eventData) {
            _drag = true;

            Vector2 newPos = eventData.position;
            // Adds the pointer's screen delta: moving from (100,200) to (110,195) shifts the
            // button by (10,-5).
            transform.position += (Vector3) (newPos - _prevPos);
            _prevPos = newPos;
        }

        public void OnPointerUp(PointerEventData eventData) {
            if (_drag) return;

            OnClick();
        }

        private void OnClick() {
            UiController.ShowWindow(_debugView.gameObject, new ShowParams {
                BlockAnimationSounds = false,
                BlockNewLevelShow = true,
                BlockVoiceListener = false,
                ChangeStateToEmpty = false,
                DownLayer = false,
                HidePreviousWindows = false,
                PutInHideList = false
            }, null);
        }
    }
}
