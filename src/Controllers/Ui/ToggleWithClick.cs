/*
 * A toggle that also reports every click, even while it is not interactable.
 */
using System;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Controllers.Ui
{
    public class ToggleWithClick : Toggle
    {
        public event Action OnClick = () => { };

        public override void OnPointerClick(PointerEventData eventData)
        {
            base.OnPointerClick(eventData);
            OnClick();
        }
    }
}
