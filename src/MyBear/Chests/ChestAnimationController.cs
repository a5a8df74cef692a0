/*
 * Drives chest animations by setting named entries on the animation handler and playing matching
 * sounds. IsAppearing is true from ChestAppear until the animator leaves the appear state, which
 * is detected by a leave handler registered in Start.
 */
using DRARITEC.Animation;
using UnityEngine;
using DRARITEC.Audio;

namespace MyBear.Chests
{
    public class ChestAnimationController : BaseAnimationController, ISoundPlayer
    {
        private const string Appear = "ChestAppear";
        private const string Open = nameof(Open);
        private const string Shake = nameof(Shake);

        /// <summary>
        /// Layer-qualified name of the appear clip's state, used to detect when the appear
        /// animation ends.
        /// </summary>
        private const string AppearState = "Base Layer."+ Appear + "_ANI0012";

        [SerializeField]
        private RuntimeAnimatorController _chestAppearController;
        
        private bool _isAppearing;

        public bool IsAppearing => _isAppearing;

        public void ChestAppear()
        {
            Sound.SFX0102_ChestFalling.PlayWithDelay(0.5f);
            // The controller is swapped before the entry is set, so the appear entry targets the
            // appear controller.
            Animator.runtimeAnimatorController = _chestAppearController;
            Handler[Appear] = true;
            _isAppearing = true;
        }

        public void ChestOpen()
        {
            Handler[Open] = true;
        }

        public void ChestShake()
        {
            Sound.SFX0103_ChestReady.Play();
            Handler[Shake] = true;
        }

        private void Start()
        {
            Handler.AddLeaveHandler(AppearState, OnAppearFinished);
        }

        private void OnAppearFinished()
        {
            _isAppearing = false;
        }

        public void PlaySound(Sound sound)
        {
            sound.Play();
        }
    }
}
