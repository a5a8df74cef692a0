/*
 * Base of the scripts that drive an Animator. On Awake it wraps the Animator in an AnimatorStateHandler, which
 * it pumps every frame, and hooks its animation events (sounds, FX) to their states: Enter when the state is
 * entered, Play at TimeToPlay, Stop at TimeToStop (when not negative), Leave when the state is left. Sound
 * events can be muted.
 */
namespace DRARITEC.Animation
{
    using System.Collections.Generic;
    using Audio;
    using UnityDI.SceneObjectBinding;
    using Unity.AnimationUtils;
    using UnityEngine;

    [RequireComponent(typeof(Animator))]
    public class BaseAnimationController : SceneObject
    {
        [SerializeField]
        private List<IAnimationEvent> _animationEvents = new List<IAnimationEvent>();

        private bool _soundsMuted;

        public AnimatorStateHandler Handler { get; private set; }

        public Animator Animator { get; private set; }

        public List<IAnimationEvent> AnimationEvents
        {
            get { return _animationEvents; }
            set { _animationEvents = value; }
        }

        public override void Awake()
        {
            base.Awake();
            Animator = GetComponent<Animator>();
            Handler = new AnimatorStateHandler(Animator);
            Init();
        }

        protected virtual void Init()
        {
            foreach (var animationEvent in _animationEvents)
            {
                RegisterEvent(animationEvent);
            }
        }

        public void MuteSounds(bool mute)
        {
            _soundsMuted = mute;
            if (mute)
            {
                foreach (var animationEvent in _animationEvents)
                {
                    if (animationEvent is SoundAnimationEvent)
                    {
                        animationEvent.Stop();
                    }
                }
            }
        }

        private void RegisterEvent(IAnimationEvent animationEvent)
        {
            var fxEvent = animationEvent as CompositeFXEvent;
            if (fxEvent != null && fxEvent.FXContainer == null)
            {
                fxEvent.FXContainer = GetComponentInChildren<FXContainer>();
            }

            var state = animationEvent.AnimationName;
            Handler.AddEnterHandler(state, animationEvent.Enter);
            Handler.AddHandler(state, () => PlayEvent(animationEvent), animationEvent.TimeToPlay);
            if (animationEvent.TimeToStop >= 0)
            {
                Handler.AddHandler(state, animationEvent.Stop, animationEvent.TimeToStop);
            }
            Handler.AddLeaveHandler(state, animationEvent.Leave);
        }

        private void PlayEvent(IAnimationEvent animationEvent)
        {
            if (_soundsMuted && animationEvent is SoundAnimationEvent)
            {
                return;
            }
            animationEvent.Play();
        }

        private void Update()
        {
            Handler.Update();
        }
    }
}
