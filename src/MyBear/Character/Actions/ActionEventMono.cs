/*
 * Base scene object letting subclasses publish an ActionEnum through the injected ActionsHandler's
 * Subject to its subscribers.
 */
using MyBear.Enums;
using UnityDI;
using UnityDI.SceneObjectBinding;

namespace MyBear.Character.Actions
{
    public abstract class ActionEventMono : SceneObject
    {
        [Dependency]
        public ActionsHandler ActionsHandler { get; set; }

        protected void SendActionEvent(ActionEnum action)
        {
            ActionsHandler.Subject.OnNext(action);
        }
    }
}
