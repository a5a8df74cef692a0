/*
 * The UI counterpart of NavigationObject: a click on the Button it sits on switches to its room
 * (None keeps the room) and, when a window is set, shows that window with the flags it carries.
 */
using MyBear.Enums;
using MyBear.Ui;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.UI;

namespace MyBear.UI.View
{
    [RequireComponent(typeof(Button))]
    public class NavigationButton : SceneObject
    {
        [SerializeField]
        private EnviromentEnum _state = EnviromentEnum.None;

        [SerializeField]
        private Window _window;

        [Dependency]
        public EnvironmentStateController EnvironmentStateController { get; set; }

        [Dependency]
        public UiController UiController { get; set; }

        public Window Window
        {
            get { return _window; }
            set { _window = value; }
        }

        public void SetState(EnviromentEnum state)
        {
            _state = state;
        }

        private void Start()
        {
            GetComponent<Button>().onClick.AddListener(OnClick);
        }

        private void OnClick()
        {
            EnvironmentStateController.ChangeState(_state);
            if (_window != null)
                UiController.ShowWindow(_window.gameObject, new ShowParams
                {
                    PutInStack = _window.PutInStack,
                    PutInHideList = _window.HideOnStateChange,
                    ChangeStateToEmpty = _window.ChangeStateToEmpty,
                    HidePreviousWindows = _window.HidePreviousWindows,
                    BlockGrade = _window.BlockGarde,
                    BlockVoiceListener = _window.BlockVoiceListener
                });
        }
    }
}
