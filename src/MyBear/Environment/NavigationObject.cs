/*
 * Turns a tap on a scene object into a room change, an optional window and an optional sound.
 * OnPointerClick drops the tap while BlockClick is set or a grade effect is running, then hands it
 * to the overridable OnClick. OnClick plays the sound, applies the tutorial gate, switches the
 * environment state, shows the window through UiController with flags read from the window itself,
 * and finally runs every registered listener.
 */
using System;
using System.Collections.Generic;
using DRARITEC.Audio;
using MyBear.Ui;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.EventSystems;

namespace MyBear.Environment
{
	[RequireComponent(typeof(Collider))]
	public class NavigationObject : SceneObject, IPointerClickHandler, IDragHandler, IBeginDragHandler, IEndDragHandler
	{
		[Dependency]
		public UiController UiController { get; set; }

		[Dependency]
		public EnvironmentStateController EnvironmentStateController { get; set; }

		[Dependency]
		public GameState.GameStateProvider GameStateProvider { get; set; }

		[Dependency]
		public Upgrades.NewGradeEffectHandler NewGradeEffectHandler { get; set; }

		[SerializeField]
		private UI.View.Window _windowToShow;

		[SerializeField]
		private Sound _playOnClick = Sound.None;

        [SerializeField]
        private Enums.EnviromentEnum _transitionState;

        /// <summary>
        /// Starts with an empty handler so OnClick can raise it without a null check; it receives
        /// the GameObject that UiController.ShowWindow returns.
        /// </summary>
        public event Action<GameObject> WndowShow = o => { };

        private List<Action> _listeners = new List<Action>();

        /// <summary>
        /// When false, a tap does nothing past the sound until the tutorial is marked complete.
        /// </summary>
        [SerializeField]
        private bool _tutorActive = true;

        public bool BlockClick { get; set; }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (BlockClick)
                return;

            // Taps are ignored while a new grade effect is playing, so a room change cannot
            // interrupt it.
            if (NewGradeEffectHandler.GradeInProcess)
                return;

            OnClick();
        }

        protected virtual void OnClick()
        {
            if (_playOnClick != Sound.None)
                _playOnClick.Play();

            // The sound has already played here, so a gated object still gives audio feedback.
            if (!GameStateProvider.GameState.TuttorialComplete && !_tutorActive)
                return;

            EnvironmentStateController.ChangeState(_transitionState);
            // With no window set, only the state change and the listeners happen.
            if (_windowToShow != null)
                WndowShow(UiController.ShowWindow(_windowToShow.gameObject, new ShowParams
                {
                    PutInStack = _windowToShow.PutInStack,
                    PutInHideList = _windowToShow.HideOnStateChange,
                    ChangeStateToEmpty = _windowToShow.ChangeStateToEmpty,
                    HidePreviousWindows = _windowToShow.HidePreviousWindows,
                    BlockGrade = _windowToShow.BlockGarde,
                    BlockVoiceListener = _windowToShow.BlockVoiceListener
                }));
            // Listeners run after the state change and the window, and they also run when no
            // window is set.
            _listeners.ForEach(x => x.Invoke());
        }

        public void AddListener(Action listener)
        {
            _listeners.Add(listener);
        }

        public void ResetTargetWindow(UI.View.Window window = null)
        {
            _windowToShow = window;
        }

	    public void RemoveAllListeners()
	    {
	        // Replaces the list with a new one instead of clearing the old one.
	        _listeners = new List<Action>();
        }

	    public void OnDrag(PointerEventData eventData)
	    {
	    }

	    public void OnBeginDrag(PointerEventData eventData)
	    {
	    }

	    public void OnEndDrag(PointerEventData eventData)
	    {
	        // Ending a drag turns this object's collider back on so it can take taps again.
	        GetComponent<Collider>().enabled = true;
	    }
	}
}
