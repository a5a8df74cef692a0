/*
 * Writes a fixed message to the Unity console each time the pointer clicks the object this
 * component is on.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace MyBear.Character.Actions
{
    public class TestClick : MonoBehaviour, IPointerClickHandler
    {
        public void OnPointerClick(PointerEventData eventData)
        {
            Debug.Log("1111111111111111112222222222222222233333333333333");
        }
    }
}
