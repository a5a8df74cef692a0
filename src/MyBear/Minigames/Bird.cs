/*
 * Runs one clickable bird in the birds minigame by driving its Animator through an
 * AnimatorStateHandler and reporting back to the owner through callbacks. Init must run first: it
 * caches the components and registers state callbacks. After that the owner calls SendInit, SendUp
 * and SendEat to set animator parameters. When the animator then enters or finishes a state, the
 * handlers show or hide the mouth button, play sounds, fire the clicked, missed and tutorial
 * callbacks, and clear the lock flag. IsLocked is true from SendUp until the Down or Sad down
 * state finishes.
 */
using System;
using Config.Minigames.Birds;
using DG.Tweening;
using DRARITEC.Audio;
using DRARITEC.Unity.AnimationUtils;
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MyBear.Minigames
{
    public class Bird : MonoBehaviour, IPointerClickHandler, ISoundPlayer
    {
        /// <summary>
        /// Full state paths used as keys for the enter and finish handlers registered in Init, so
        /// they must match the layer and state names in the animator controller.
        /// </summary>
        private const string Down = "Base Layer.Down";
        private const string SadDown = "Base Layer.Sad down";
        private const string Idle = "Base Layer.Idle";
        private const string Eating = "Base Layer.Eating";

        private const string BirdKey = "Tsypa_";

        /// <summary>
        /// Animator parameters set through the handler indexer; OnIdleStart also reads Begin back
        /// to decide whether the mouth button may appear.
        /// </summary>
        private const string IdleLock = "IdleLock";
        private const string Begin = "Init";
        private const string Up = "Up";
        private const string Eat = "Eat";

        /// <summary>
        /// Float parameters that AlignClipLength writes for each clip.
        /// </summary>
        private const string UpMultiplier = "UpMultiplier";
        private const string IdleMultiplier = "IdleMultiplier";
        private const string EatMultiplier = "EatMultiplier";
        private const string DownMultiplier = "DownMultiplier";
        private const string SadDownMultiplier = "SadDownMultiplier";

        /// <summary>
        /// Clip names matched in UpdateAnimations; a clip whose name is not listed here keeps its
        /// current multiplier.
        /// </summary>
        private const string UpAnimation = "up";
        private const string IdleAnimation = "open";
        private const string EatAnimation = "eating";
        private const string DownAnimation = "down";
        private const string SadDownAnimation = "sad down";

        /// <summary>
        /// No-op defaults, so a bird whose InitTutorial is never called can still invoke these
        /// without a null check.
        /// </summary>
        private Action<Bird> _tutorialBirdDisappeared = a => { };
        private Action<Bird> _tutorialBirdAppeared = a => { };
        private Action<Bird> _birdClicked = a => { };
        private Action<Bird> _birdMissed = a => { };

        private int _color;
        private int _order;
        private bool _isLocked;

        private GameObject _button;

        private Animator _animator;
        private SkeletonRenderer _skeleton;
        private AnimatorStateHandler _handler;

        public bool IsLocked => _isLocked;

        public int Color => _color;

        public int Order => _order;

        public Vector3 MouthPosition => _button.transform.position;

        /// <summary>
        /// Caches the Animator, SkeletonRenderer and MeshRenderer sorting order, and takes child 0
        /// as the mouth button, so that child must exist. Calling any other member before this
        /// leaves those fields null.
        /// </summary>
        public void Init(Action<Bird> birdClicked, Action<Bird> birdMissed)
        {
            _birdClicked = birdClicked;
            _birdMissed = birdMissed;

            _animator = GetComponent<Animator>();
            _handler = new AnimatorStateHandler(_animator);
            _skeleton = GetComponent<SkeletonRenderer>();

            _button = transform.GetChild(0).gameObject;
            _order = GetComponent<MeshRenderer>().sortingOrder;

            _handler.AddHandler(Down, OnDownFinish, 1.0f);
            _handler.AddHandler(SadDown, OnSadDownFinish, 1.0f);

            _handler.AddEnterHandler(Down, OnDownStart);
            _handler.AddEnterHandler(SadDown, OnSadDownStart);
            _handler.AddEnterHandler(Idle, OnIdleStart);
            _handler.AddEnterHandler(Eating, OnEatingStart);
        }

        public void InitTutorial(Action<Bird> birdAppeared, Action<Bird> birdDisappeared)
        {
            _tutorialBirdAppeared = birdAppeared;
            _tutorialBirdDisappeared = birdDisappeared;
        }

        /// <summary>
        /// For every clip in the controller, converts the configured duration into a speed
        /// multiplier; _animator must already be set by Init.
        /// </summary>
        public void UpdateAnimations(BirdsConfig config)
        {
            var clips = _animator.runtimeAnimatorController.animationClips;

            foreach (var clip in clips)
            {
                switch (clip.name)
                {
                    case IdleAnimation:
                        AlignClipLength(clip, config.BirdAwaitTime, IdleMultiplier);
                        break;
                    case UpAnimation:
                        AlignClipLength(clip, config.BirdShowTime, UpMultiplier);
                        break;
                    case EatAnimation:
                        AlignClipLength(clip, config.BirdEatTime, EatMultiplier);
                        break;
                    case DownAnimation:
                        AlignClipLength(clip, config.BirdHideTime, DownMultiplier);
                        break;
                    case SadDownAnimation:
                        AlignClipLength(clip, config.BirdSadHideTime, SadDownMultiplier);
                        break;
                }
            }
        }

        /// <summary>
        /// Passes this bird to the owner's click callback, then hides the mouth button.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            _birdClicked(this);
            _button.SetActive(false);
        }

        public void ChangeColor(int color)
        {
            _color = color;

            // The skin name is the prefix plus the lower-cased Hole.Color name, so a member named
            // Green gives Tsypa_green; an undefined value such as 9 gives its digits, Tsypa_9.
            var skin = $"{BirdKey}{((Hole.Color) color).ToString().ToLower()}";

            _skeleton.Skeleton.SetSkin(skin);
        }

        public void SendInit()
        {
            // Returns the bird to its starting state: unlocked, with the button hidden, and with
            // Begin set so that entering Idle will not show the button.
            _handler[Begin] = true;
            _isLocked = false;
            _button.SetActive(false);
        }

        public void SendUp()
        {
            // Locks the bird before the rise and clears Begin, so the next Idle entry shows the
            // button.
            _isLocked = true;
            _handler[Up] = true;
            _handler[Begin] = false;

            PlaySound(Sound.SFX0072_Tsypa1);
        }

        public void SendEat()
        {
            // Hides the button at once rather than waiting for OnEatingStart, so the mouth stops
            // showing as soon as the owner decides the bird eats.
            _button.SetActive(false);
            _handler[Eat] = true;
        }

        public void Pause(bool isPaused)
        {
            // Resuming always sets speed 1, not whatever speed was in effect before the pause.
            _animator.speed = isPaused
                ? 0.0f
                : 1.0f;
        }

        public void PlaySound(Sound sound)
        {
            sound.Play();
        }

        public void SetIdleLoop(bool isLooped)
        {
            _handler[IdleLock] = isLooped;
        }

        /// <summary>
        /// Multiplier is the clip length divided by the wanted length; a 2 s clip aligned to 0.5 s
        /// gives 4. A zero wanted length gives float infinity rather than an exception.
        /// </summary>
        private void AlignClipLength(AnimationClip clip, float newLength, string multiplierFlag)
        {
            var length = clip.length;

            var multiplier = length / newLength;

            _animator.SetFloat(multiplierFlag, multiplier);
        }

        /// <summary>
        /// Forwards each frame to the state handler, which is where the registered enter and finish
        /// callbacks come from.
        /// </summary>
        private void Update()
        {
            _handler.Update();
        }

        #region Handlers

        private void OnDownStart()
        {
            PlaySound(Sound.SFX0072_Tsypa1);
        }

        /// <summary>
        /// Normal hide finished: tells the tutorial the bird is gone and unlocks the bird so it can
        /// be raised again.
        /// </summary>
        private void OnDownFinish()
        {
            _tutorialBirdDisappeared(this);
            _isLocked = false;
        }

        /// <summary>
        /// Sad down entry is treated as a miss: the button is hidden and the owner's missed
        /// callback runs before the sound.
        /// </summary>
        private void OnSadDownStart()
        {
            _button.SetActive(false);

            _birdMissed(this);

            PlaySound(Sound.SFX0073_Tsypa2);
        }

        private void OnSadDownFinish()
        {
            _isLocked = false;
        }

        /// <summary>
        /// Button appears only when Begin is false, that is, after SendUp; an Idle reached after
        /// SendInit keeps it hidden.
        /// </summary>
        private void OnIdleStart()
        {
            _tutorialBirdAppeared(this);

            if (_handler[Begin] == false)
            {
                _button.SetActive(true);
            }
        }

        private void OnEatingStart()
        {
            _button.SetActive(false);

            PlaySound(Sound.SFX0074_Tsypa3);
        }

        #endregion
    }
}
