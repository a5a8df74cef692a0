/*
 * Switches the scene between rooms by keeping at most one room GameObject active and raising
 * ChangeEnviroment after each switch. Init builds the room map, applies the serialized start
 * state, then listens to UiController's empty-state toggle. ChangeState ignores None and repeats
 * of the current state, saves before every switch except to Empty, and hands off to one of three
 * handlers. The CurrentState setter moves the old value into PreviousState, which is how the
 * controller returns to the room that was shown before an Empty state.
 */
using MyBear.Upgrades;
using MyBear.GameState;
using MyBear.Chests;
using MyBear.Character;
using MyBear.Character.Actions;
using MyBear.Config;
using MyBear.Enums;
using MyBear.Environment.Kitchen;
using MyBear.Eat;
using MyBear.Extension;
using MyBear.GettingLevel;
using MyBear.Hints;
using MyBear.ItemViewers;
using MyBear.Stat;
using UnityEngine;
using UnityDI;
using UnityDI.SceneObjectBinding;
using System.Collections.Generic;
using MyBear.Purchases;
using MyBear.TimeUtils;
using Rewards;
using DRARITEC.MyBear.Movie;
using Animation.Character;
using MyBear.UI;
using MyBear.UI.View;
using MyBear.Ui;
using MyBear.Audio;
using MyBear.Controllers.Bathroom;
using DRARITEC.IAP;
using UniRx;
using UnityEngine.UI;
using System;
using Tutorial;
using MyBear.Sleeping;
using MyBear.Animation.Character;
using MyBear.Animation;
using MyBear.Storer;
using MyBear.DefferedOffer;

namespace MyBear
{
    public class EnvironmentStateController : SceneObject
    {
        /// <summary>
        /// Starts with an empty delegate so invoking it with no subscribers does not throw.
        /// </summary>
        public event Action<EnviromentEnum> ChangeEnviroment = delegate { };
        
        [SerializeField] private GameObject _kitchen;
        [SerializeField] private GameObject _bathroom;
        [SerializeField] private GameObject _playroom;
        [SerializeField] private GameObject _bedroom;
        [SerializeField] private GameObject _wath;
        [SerializeField] private GameObject _bath;
        [SerializeField] private GameObject _customroom;
        [SerializeField] private GameObject _growRoom;

        [SerializeField] private MyBear.Enums.EnviromentEnum _startState;
       
        private Dictionary<EnviromentEnum, Action> _enviromentActions;
        /// <summary>
        /// Filled in Init. A state sent to SetStandardState with no entry here makes the indexer
        /// throw KeyNotFoundException.
        /// </summary>
        private Dictionary<EnviromentEnum, GameObject> _enviromentObjects;

        /// <summary>
        /// Room now shown. It is null before the first switch and after EmptyState, which is why
        /// SetCurrentStateGoNotActive checks for null.
        /// </summary>
        private GameObject _currentStateGo;

        private EnviromentEnum _previousState;
        private EnviromentEnum _currentState;

        public EnviromentEnum CurrentState
        {
            get { return _currentState; }
            // Each assignment pushes the old value into _previousState. For example, going from
            // Kitchen to Empty leaves Previous = Kitchen and Current = Empty.
            private set
            {
                _previousState = _currentState;
                _currentState = value;
            }
        }

        public EnviromentEnum PreviousState
        {
            get { return _previousState; }
        }
        
        [Dependency] public MyBear.Ui.UiController UiController { get; set; }

        /// <summary>
        /// The dictionary must exist before SetStartState, because the standard path indexes it.
        /// UiController must already be injected.
        /// </summary>
        public void Init()
        {
            _enviromentObjects = new Dictionary<EnviromentEnum, GameObject>()
            {
                {EnviromentEnum.Kitchen, _kitchen},
                {EnviromentEnum.Bathroom, _bathroom},
                {EnviromentEnum.Bedroom, _bedroom},
                {EnviromentEnum.Playroom, _playroom},
                {EnviromentEnum.Bath, _bath},
                {EnviromentEnum.Wath, _wath},
                {EnviromentEnum.Customroom, _customroom},
                {EnviromentEnum.Grow, _growRoom},
            };
            SetStartState();

            UiController.OnChangeStateToEmpty += OnChangeStateToEmpty;
        }

        public void ChangeState(EnviromentEnum state)
        {
            // None and a repeat of the current state are no-ops, so they cause no save, no UI
            // close and no event.
            if (state == EnviromentEnum.None || CurrentState == state)
            {
                return;
            }

            if (state != EnviromentEnum.Empty)
            {
                // The game is saved before every real switch except a switch to Empty.
                SaveController.SaveState();
            }

            // Grow uses _growRoom directly and, unlike the default path, does not close open UI.
            // Empty shows no room at all.
            switch (state)
            {
                case EnviromentEnum.Grow:
                    GrowRoomState();
                    break;
                case EnviromentEnum.Empty:
                    EmptyState();
                    break;
                default:
                    SetStandardState(state);
                    break;
            }
        }

        private void SetStartState()
        {
            ChangeState(_startState);
        }

        private void SetStandardState(EnviromentEnum environment)
        {
            // Closes UI tied to the old room. The Grow and Empty paths skip this step.
            UiController.CloseOnStateChange();

            // Hides the old room before showing the new one so two rooms are never active
            // together.
            SetCurrentStateGoNotActive();
            _currentStateGo = _enviromentObjects[environment];
            _currentStateGo.SetActive(true);

            CurrentState = environment;
            // Raised after CurrentState is updated, so handlers that read CurrentState see the new
            // room.
            ChangeEnviroment(environment);
        }

        private void GrowRoomState()
        {
            SetCurrentStateGoNotActive();
            _currentStateGo = _growRoom;
            _currentStateGo.SetActive(true);

            CurrentState = EnviromentEnum.Grow;
            ChangeEnviroment(CurrentState);
        }

        private void EmptyState()
        {
            SetCurrentStateGoNotActive();
            // Cleared so the next switch has no room to hide.
            _currentStateGo = null;
            CurrentState = EnviromentEnum.Empty;
            ChangeEnviroment(CurrentState);
        }

        private void SetCurrentStateGoNotActive()
        {
            if (_currentStateGo != null)
            {
                _currentStateGo.SetActive(false);
            }
        }

        /// <summary>
        /// A true argument hides every room. A false argument goes back to PreviousState. Trace:
        /// Kitchen, then true gives Empty with Previous = Kitchen, then false calls
        /// ChangeState(Kitchen). The guard avoids switching to Empty when the UI asks to leave it.
        /// </summary>
        private void OnChangeStateToEmpty(bool empty)
        {
            if (empty)
            {
                ChangeState(EnviromentEnum.Empty);
            }
            else if(PreviousState != EnviromentEnum.Empty)
            {
                ChangeState(PreviousState);
            }
        }
    }
}
