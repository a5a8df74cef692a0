/*
 * Fires events from an Animator state: on entering the state, on leaving it, and once per visit
 * when the state's progress passes a set fraction. OnStateEnter clears the reached flag and raises
 * StateEnter. OnStateUpdate raises AnimationEventFrameReached the first time the normalized time
 * reaches _frameToRaiseEvent. OnStateExit raises it too if the threshold was never reached, so a
 * visit that ends in an exit produces it exactly once, and then raises StateExit. Awake stores the
 * instance in a static field, and the static TransitionDuration reads through it.
 */
using UnityEngine;

namespace DRARITEC.DormeNo
{
    public class MechanimAnimationEvent : StateMachineBehaviour
    {
        /// <summary>
        /// True once the frame event has been raised during the current visit to the state. It is
        /// reset only in OnStateEnter.
        /// </summary>
        private bool _frameReached;

        /// <summary>
        /// Fraction of the state's normalized time at which the event fires. For example, 0.5 fires
        /// halfway through the first pass of the clip.
        /// </summary>
        [Range(0f, 1f)]
        [SerializeField]
        private float _frameToRaiseEvent;

        [SerializeField]
        private float _transitionDuration;

        [SerializeField]
        protected string _animationName;

        public string AnimationName
        {
            get
            {
                return _animationName;
            }
        }

        /// <summary>
        /// Holds the instance whose Awake ran last. TransitionDuration reads through it, so it must
        /// be set before that property is used.
        /// </summary>
        public static MechanimAnimationEvent Instance;

        public static float TransitionDuration
        {
            get
            {
                return Instance._transitionDuration;
            }
        }

        public event System.Action<Animator, AnimatorStateInfo, int> StateExit;
        public event System.Action<Animator, AnimatorStateInfo, int> StateEnter;
        public event System.Action<Animator> AnimationEventFrameReached;

        void Awake()
        {
            Instance = this;
        }

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {           
            _frameReached = false;

            TryInvoke(StateEnter, animator, stateInfo, layerIndex);
        }

        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            var normalizedTime = stateInfo.normalizedTime;

            // Normalized time keeps growing past 1 on looping states, for example 1.3 in the
            // second loop. The flag is only reset on enter, so the event fires once per entry, not
            // once per loop.
            if (_frameReached == false && normalizedTime >= _frameToRaiseEvent)
            {
                _frameReached = true;
                if (AnimationEventFrameReached != null)
                {
                    AnimationEventFrameReached(animator);
                }     
            }
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            // If the state is left before the threshold, the event is still raised here, so
            // subscribers see it once for that visit.
            if (AnimationEventFrameReached != null && !_frameReached)
            {
                AnimationEventFrameReached(animator);
            }

            TryInvoke(StateExit, animator, stateInfo, layerIndex);
        }

        /// <summary>
        /// Invokes the callback only when it has subscribers.
        /// </summary>
        private void TryInvoke(System.Action<Animator, AnimatorStateInfo, int>callback, Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (callback != null)
            {
                callback(animator, stateInfo, layerIndex);
            }
        }
    }
}
