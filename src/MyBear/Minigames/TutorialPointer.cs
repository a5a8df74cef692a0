/*
 * Tutorial finger shown over the object the player should tap; tells when it is tapped itself.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace MyBear.Minigames
{
    public class TutorialPointer : MonoBehaviour, IPointerClickHandler
    {
        public event Action OnClick = () => { };

        public void OnPointerClick(PointerEventData eventData)
        {
            OnClick();
        }
    }
}
