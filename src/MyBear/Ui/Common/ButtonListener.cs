/*
 * Press feedback of a clickable UI element: pressing shrinks it a little from its rest scale,
 * releasing brings it back. UpdateMaxScale takes the current scale as the rest scale.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

namespace MyBear.Ui.Common
{
    public class ButtonListener : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        private const float PressedScale = 0.9f;
        private const float ScaleTime = 0.1f;

        private Vector3 _maxScale;
        private Tweener _tweener;

        private void Awake()
        {
            UpdateMaxScale();
        }

        public void UpdateMaxScale()
        {
            _maxScale = transform.localScale;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            ScaleTo(_maxScale * PressedScale);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            ScaleTo(_maxScale);
        }

        private void ScaleTo(Vector3 scale)
        {
            _tweener.Kill();
            _tweener = transform.DOScale(scale, ScaleTime);
        }
    }
}
