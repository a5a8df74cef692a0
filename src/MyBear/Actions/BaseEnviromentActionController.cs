/*
 * Routes each pointer click on the attached scene object to the subclass's Action method.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace MyBear.Actions
{
    public abstract class BaseEnviromentActionController : MonoBehaviour, IPointerClickHandler
    {
        protected abstract void Action();

        public void OnPointerClick(PointerEventData eventData)
        {
            Action();
        }
    }
}
