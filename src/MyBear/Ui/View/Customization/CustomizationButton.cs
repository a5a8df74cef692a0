/*
 * Opens the customization window on click, switching the environment to the custom room and hiding
 * the other UI until the window closes.
 */
using MyBear.Enums;
using MyBear.Ui;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.UI;

namespace MyBear.UI.View.Customization
{
    [RequireComponent(typeof(Button))]
    public class CustomizationButton : SceneObject
    {
        [SerializeField]
        private Window _customizationWindow;
        
        private EnviromentEnum CustomizationState = EnviromentEnum.Customroom;
        
        [Dependency]
        public UiController UiController { get; set; }

        [Dependency]
        public EnvironmentStateController EnvironmentStateController { get; set; }
        
        private void Start()
        {
            GetComponent<Button>().onClick.AddListener(() =>
            {
                // The state is captured before switching, so that closing the window returns to
                // whichever state was active rather than to a fixed one.
                var currentState = EnvironmentStateController.CurrentState;
                EnvironmentStateController.ChangeState(CustomizationState);

                UiController.HideAll();
                var window = UiController.ShowWindow<Window>(_customizationWindow.gameObject, new ShowParams { ChangeStateToEmpty = false });
                // Each click subscribes to the new window's Close event, which restores all UI and
                // the earlier state.
                window.Close += () =>
                {
                    UiController.ShowAll();
                    EnvironmentStateController.ChangeState(currentState);
                };
            });
        }
    }
}
