/*
 * Lamp scene object that registers itself with the injected SleepingController in Awake and
 * re-raises pointer clicks as LampClick. It also offers a light effect toggle and an animator
 * shake trigger for other code to call.
 */
using System;
using MyBear.Sleeping;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.EventSystems;

namespace MyBear.Environment
{


    public class BedroomLamp : SceneObject, IPointerClickHandler
    {
        private const string TriggerShake = "Tap";
        [Dependency]
        public SleepingController SleepingController { get; set; }
        
        /// <summary>
        /// Starts with an empty handler, so LampClick can be raised with no subscribers.
        /// </summary>
        public event Action LampClick = () => {};
        
        [SerializeField]
        private GameObject _fxLightOn;
        
        [SerializeField]
        private Animator _animator;
        
        public void OnPointerClick(PointerEventData eventData)
        {
            LampClick();
        }

        public override void Awake()
        {
            base.Awake();
            SleepingController.BedroomLamp = this;
        }

        public void SetFxLightActive( bool active ) {
            // A missing effect reference is logged and ignored rather than thrown.
            if ( _fxLightOn == null )
            {
                Debug.LogError("[BedroomLamp] Fx_Light_On is null.");
                return;
            }

            _fxLightOn.SetActive( active );
        }
        
        public void Shake()
        {
            // The animator is optional; without one, Shake does nothing.
            if (_animator)
            {
                _animator.SetTrigger(TriggerShake);
            }
        }
    }
    
    
}
