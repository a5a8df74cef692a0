/*
 * A horizontal scroll that snaps to whole screens and never ends: dragging moves the content, and
 * on release it glides (lerps) to the next or previous screen when dragged past a share of a
 * screen, or back otherwise; the next and previous buttons glide one screen. After each screen
 * change the content is set back to the middle and OnScreenChanged reports the direction, so the
 * scroll's controller can move the items round.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MyBear.UI.Common.InfiniteScrollSnapRect
{
    /// <summary>
    /// Offset, the content's x, stays within one step either side of 0. Drags move it directly, and
    /// LerpTo sets _target, which Update approaches every frame. When Offset gets within half a
    /// unit, it is snapped back to 0 and a nonzero target is reported as a screen change, so the
    /// content rests at 0 between changes while the items are moved instead.
    /// </summary>
    public class InfiniteScrollSnapRectTouch : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [SerializeField] private RectTransform _content;
        [SerializeField] private Button _buttonNext;
        [SerializeField] private Button _buttonPrev;
        [SerializeField] private float _lerpSpeed = 10f;
        /// <summary>
        /// Share of a step the content must be dragged before a release moves a screen: with a step
        /// of 1080 and 0.2, that is a drag of 216 or more either way.
        /// </summary>
        [SerializeField] private float _snapShare = 0.2f;

        private float _step;
        /// <summary>
        /// Drag deltas arrive in screen pixels, and dividing by this gives content units: 20 px at
        /// scale 2 moves the content 10.
        /// </summary>
        private float _canvasScale = 1f;
        private float _target;

        public event Action OnDragBegin = () => { };
        public event Action OnDragEnd = () => { };
        public event Action OnLerpingBegin = () => { };
        public event Action OnLerpingEnd = () => { };
        public event Action<int> OnScreenChanged = direction => { };

        public bool IsLerping { get; private set; }
        public bool IsDraging { get; private set; }
        public bool BlockDrag { private get; set; }

        public Button ButtonNext
        {
            get { return _buttonNext; }
        }

        public Button ButtonPrev
        {
            get { return _buttonPrev; }
        }

        public RectTransform Content
        {
            get { return _content; }
        }

        private float Offset
        {
            get { return _content.anchoredPosition.x; }
            set { _content.anchoredPosition = new Vector2(value, _content.anchoredPosition.y); }
        }

        public void Init(float step, float canvasScale)
        {
            _step = step;
            _canvasScale = canvasScale;
            Offset = 0f;
        }

        private void Start()
        {
            _buttonNext.onClick.AddListener(NextScreen);
            _buttonPrev.onClick.AddListener(PreviousScreen);
        }

        public void NextScreen()
        {
            if (!IsLerping && !IsDraging)
            {
                // Buttons are ignored mid-glide or mid-drag, so each press moves at most one
                // screen; next means the content moves left, to -step.
                LerpTo(-_step);
            }
        }

        public void PreviousScreen()
        {
            if (!IsLerping && !IsDraging)
            {
                LerpTo(_step);
            }
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            // A drag begun while blocked or gliding leaves IsDraging false, so that gesture's
            // OnDrag and OnEndDrag do nothing.
            if (BlockDrag || IsLerping)
            {
                return;
            }

            IsDraging = true;
            OnDragBegin();
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (!IsDraging)
            {
                return;
            }

            // Clamped to one step each way, so a single drag never passes more than one screen.
            Offset = Mathf.Clamp(Offset + eventData.delta.x / _canvasScale, -_step, _step);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (!IsDraging)
            {
                return;
            }

            IsDraging = false;
            OnDragEnd();
            if (Offset <= -_step * _snapShare)
            {
                LerpTo(-_step);
            }
            else if (Offset >= _step * _snapShare)
            {
                LerpTo(_step);
            }
            else
            {
                LerpTo(0f);
            }
        }

        private void LerpTo(float target)
        {
            _target = target;
            IsLerping = true;
            OnLerpingBegin();
        }

        private void Update()
        {
            if (!IsLerping)
            {
                return;
            }

            // The factor is capped at 1 so a long frame lands on the target instead of
            // overshooting. The 0.5 test ends the glide, which Lerp alone would only keep
            // approaching.
            Offset = Mathf.Lerp(Offset, _target, Mathf.Min(1f, _lerpSpeed * Time.deltaTime));
            if (Mathf.Abs(Offset - _target) > 0.5f)
            {
                return;
            }

            Offset = 0f;
            IsLerping = false;
            OnLerpingEnd();
            if (_target != 0f)
            {
                // Content moved left (target -step) means the next screen, reported as +1; moved
                // right means -1.
                OnScreenChanged(_target < 0f ? 1 : -1);
            }
        }
    }
}
