/*
 * Drives the curtain animator between rounds and reports when it has finished moving. Down and Up
 * each set a trigger and store one callback, which replaces any callback stored earlier. The
 * handlers are registered in Start on the handler that Awake creates. IsActive is true from
 * entering the down state until leaving the up state.
 */
using DRARITEC.Unity.AnimationUtils;
using UnityEngine;

using System;

namespace MyBear.Minigames
{
    public class Curtains : MonoBehaviour
    {

        #region Constants

        private const string TriggerUp = "Up";
        private const string TriggerDown = "Down";

        private const string StateDown = "Base Layer.MG_Moles_out";
        private const string StateUp = "Base Layer.MG_Moles_in";

        #endregion

        #region Members

        [SerializeField]
        private Animator _animator = null;

        private bool _isActive;

        private AnimatorStateHandler _handler;

        /// <summary>
        /// Assigned directly by Down and Up, so only the latest callback for each direction runs.
        /// </summary>
        private event Action OnDownCompleted = () => { };
        private event Action OnUpComleted = () => { };

        public bool IsActive => _isActive;

        #endregion

        #region Public API

        public void Down(Action onDownCompleted)
        {
            OnDownCompleted = onDownCompleted;
            _handler[TriggerDown] = true;
        }

        public void Up(Action onUpCompleted)
        {
            OnUpComleted = onUpCompleted;
            _handler[TriggerUp] = true;
        }

        #endregion

        #region Unity Messages

        private void Awake()
        {
            _handler = new AnimatorStateHandler(_animator);
        }

        private void Start()
        {
            _handler.AddEnterHandler(StateDown, OnDownStart);
            _handler.AddHandler(StateDown, OnDownFinished, 1.0f);
            // The up callback fires when the animator leaves the up state, and that is also when
            // IsActive clears.
            _handler.AddLeaveHandler(StateUp, OnUpFinished);
        }

        private void Update()
        {
            _handler.Update();
        }

        #endregion

        #region Event handlers

        private void OnDownStart()
        {
            _isActive = true;
        }

        private void OnDownFinished()
        {
            OnDownCompleted();
        }

        private void OnUpFinished()
        {
            _isActive = false;
            OnUpComleted();
        }

        #endregion

    }
}
