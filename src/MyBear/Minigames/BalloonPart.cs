/*
 * Base for an animated balloon or gift part. Init finds the mesh renderer, child canvases and
 * animator, and sets animator speed parameters so the clips last the configured times. It wraps
 * the animator in an AnimatorStateHandler that is polled every Update. Tear sets the "Hit" flag
 * through that handler. The renderer stays hidden until the end of the second frame after Init.
 * SetOrder gives the renderer and every canvas the same sorting order.
 */
using DRARITEC.Audio;
using DRARITEC.Unity.AnimationUtils;
using UniRx;
using UnityEngine;
using Audio = DRARITEC.Audio;

namespace MyBear.Minigames
{
    public class BalloonPart : MonoBehaviour, ISoundPlayer
    {
        protected const string Layer = "Base Layer.";
        protected const string Final = "Final";
        private const string Hit = "Hit";
        /// <summary>
        /// Equals Layer + Final and is used as the full state path for enter handlers.
        /// </summary>
        protected const string FullFinalState = "Base Layer.Final";

        private const string UpAnimation = "up";
        private const string IdleAnimation = "idle";
        private const string HitAnimation = "hit";

        private const string UpMultiplier = "UpMultiplier";
        private const string HitMultiplier = "HitMultiplier";

        private Animator _animator;
        private Canvas[] _canvases;
        private MeshRenderer _renderer;

        private AnimatorStateHandler _handler;

        protected AnimatorStateHandler Handler
        {
            get
            {
                return _handler;
            }
        }

        public virtual void Init(global::Config.Minigames.Birds.BirdsConfig config, int order)
        {
            _renderer = GetComponent<MeshRenderer>();
            _canvases = GetComponentsInChildren<Canvas>(true);

            _animator = GetComponentInChildren<Animator>();
            if (_animator != null)
            {
                // The speed multipliers are set before the handler is created; the handler is made
                // only when an animator exists.
                UpdateAnimations(config);
                _handler = new AnimatorStateHandler(_animator, null);
            }

            SetOrder(order);

            if (_renderer != null)
            {
                _renderer.enabled = false;
                // The renderer is re-enabled at the end of the second frame after Init.
                Observable.ReturnUnit().DelayFrameSubscription(2, FrameCountType.EndOfFrame).Subscribe(u =>
                {
                    _renderer.enabled = true;
                });
            }
        }

        public virtual void Pause(bool isPaused)
        {
            // The Animator must exist here; speed 0 freezes it and speed 1 resumes it.
            _animator.speed = isPaused ? 0 : 1;
        }

        public void UpdateAnimations(global::Config.Minigames.Birds.BirdsConfig config)
        {
            // Clips are matched by case-sensitive substring, in this order, so a clip named with
            // both "up" and "hit" counts as up. Up and idle clips both write UpMultiplier, and hit
            // and final clips both write HitMultiplier. For each parameter, the last matching clip
            // in the array decides the value.
            var clips = _animator.runtimeAnimatorController.animationClips;
            foreach (var clip in clips)
            {
                if (clip.name.Contains(UpAnimation))
                {
                    AlignClipLength(clip, config.BalloonShowTime, UpMultiplier);
                    continue;
                }
                if (clip.name.Contains(IdleAnimation))
                {
                    AlignClipLength(clip, config.BalloonShowTime, UpMultiplier);
                    continue;
                }
                if (clip.name.Contains(HitAnimation) || clip.name.Contains(Final))
                {
                    AlignClipLength(clip, config.BalloonTearTime, HitMultiplier);
                }
            }
        }

        public void Tear()
        {
            // Sets the animator's "Hit" flag through the handler.
            _handler[Hit] = true;
        }

        #region ISoundPlayer
        
        public void PlaySound(Sound sound)
        {
            sound.Play();
        }

        #endregion

        protected void SetOrder(int order)
        {
            if (_renderer != null)
            {
                _renderer.sortingOrder = order;
            }

            if (_canvases != null)
            {
                // Canvases were collected including inactive ones, so hidden canvases get the
                // order too.
                foreach (var canvas in _canvases)
                {
                    canvas.sortingOrder = order;
                }
            }
        }

        private void AlignClipLength(AnimationClip clip, float newLength, string multiplierFlag)
        {
            var oldLength = clip.length;
            // The multiplier is old length divided by new length. For example, a 2 s clip with a
            // 0.5 s target gives 4, the playback rate at which the clip lasts 0.5 s.
            var multiplier = oldLength / newLength;
            _animator.SetFloat(multiplierFlag, multiplier);
        }

        private void Update()
        {
            // Polls the handler each frame so its enter handlers can fire.
            _handler.Update();
        }
    }
}
