/*
 * On a pointer click, plays the serialized sound and sets an animator trigger. It then resets that
 * trigger at the end of the next frame, so a trigger the animator did not use does not stay set
 * for a later transition.
 */
using System;
using DRARITEC.Generic.Extensions;
using UniRx;
using UnityEngine.EventSystems;
using UnityEngine;
using DRARITEC.Audio;

namespace MyBear.Environment
{
    [RequireComponent(typeof(Collider))]
    public class InteractiveObject: MonoBehaviour, IPointerClickHandler, ISoundPlayer
    {
        [SerializeField] private string _animatorKey;
        [SerializeField] private Animator _fxAnimator;
        [SerializeField] private DRARITEC.Audio.Sound _sfx;

        public  void OnPointerClick(PointerEventData eventData)
        {
            PlaySound( _sfx );
            _fxAnimator.SetTrigger(_animatorKey);
            Observable.ReturnUnit().DelayFrameSubscription(1, FrameCountType.EndOfFrame).Subscribe(u => { _fxAnimator.ResetTrigger(_animatorKey); });

        }

        public void PlaySound(Sound sound) {
            sound.Play();
        }
    }
}
