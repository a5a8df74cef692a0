/*
 * Base of every window UiController shows: Show makes it active and reports it shown, Hide raises
 * Close once and destroys it. The serialized flags tell a NavigationObject or NavigationButton how
 * to show it.
 */
using System;
using MyBear.Ui.Interfaces;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace MyBear.UI.View
{
    public class Window : SceneObject, IWindow
    {
        [SerializeField] private bool _putInStack = true;
        [SerializeField] private bool _hideOnStateChange;
        [SerializeField] private bool _changeStateToEmpty = true;
        [SerializeField] private bool _hidePreviousWindows = true;
        [SerializeField] private bool _blockGrade;
        [SerializeField] private bool _blockVoiceListener = true;

        private bool _closed;

        public event Action Close = () => { };
        public event Action OnShowed = () => { };

        public bool CanHide { get; set; } = true;

        public bool PutInStack { get { return _putInStack; } }
        public bool HideOnStateChange { get { return _hideOnStateChange; } }
        public bool ChangeStateToEmpty { get { return _changeStateToEmpty; } }
        public bool HidePreviousWindows { get { return _hidePreviousWindows; } }
        public bool BlockGarde { get { return _blockGrade; } }
        public bool BlockVoiceListener { get { return _blockVoiceListener; } }

        public virtual void Show()
        {
            gameObject.SetActive(true);
            OnShowedInvoke();
        }

        public virtual void Hide()
        {
            if (_closed)
                return;
            _closed = true;
            Close();
            Destroy(gameObject);
        }

        // The window is switched off while something (the upgrade effect) plays over it.
        public void Disable()
        {
            gameObject.SetActive(false);
        }

        public void Enable()
        {
            gameObject.SetActive(true);
        }

        protected void OnShowedInvoke()
        {
            OnShowed();
        }
    }
}
