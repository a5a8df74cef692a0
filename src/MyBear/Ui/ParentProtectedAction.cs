/*
 * A button whose action runs only after the parental gate is passed.
 */
using System;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine.UI;

namespace MyBear.Ui
{
    public abstract class ParentProtectedAction : SceneObject
    {
        [Dependency]
        public UiController UiController { get; set; }

        public abstract Action ProtectedAction { get; }

        private void Start()
        {
            GetComponent<Button>().onClick.AddListener(() => UiController.ShowParentWindow().SetSucceedAction(ProtectedAction));
        }
    }
}
