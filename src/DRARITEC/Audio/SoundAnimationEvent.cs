/*
 * Animation event that plays and stops a Sound on a target object, with serialized settings
 * exposed as properties. Enter does nothing. Play starts the sound only when it is not already
 * playing and sound is on in settings. Stop and Leave halt it, and with IsSmooth they first
 * request a volume change through VolumeController, which receives the stop as its callback.
 */
using DRARITEC.Animation;
using UnityEngine;

namespace DRARITEC.Audio
{
    public class SoundAnimationEvent : IAnimationEvent
    {
        [SerializeField]
        private bool _isSmooth;
        [SerializeField]
        private float _smooth;

        [SerializeField]
        private GameObject _targetGameObject;

        [SerializeField]
        private string _subStateName = string.Empty;

        [SerializeField]
        private Sound _sound = Sound.None;

        [SerializeField]
        private float _timeToPlay = 1f;

        [SerializeField]
        private float _timeToStop = -1f;

        [SerializeField]
        private string _animationName = string.Empty;

        public string SubStateName
        {
            get { return _subStateName; }
            set { _subStateName = value; }
        }

        public Sound Sound
        {
            get { return _sound; }
            set { _sound = value; }
        }

        public float TimeToPlay
        {
            get { return _timeToPlay; }
            set { _timeToPlay = value; }
        }

        public float TimeToStop
        {
            get { return _timeToStop; }
            set { _timeToStop = value; }
        }

        public bool IsSmooth
        {
            get { return _isSmooth; }
            set { _isSmooth = value; }
        }

        public float Smooth
        {
            get { return _smooth; }
            set { _smooth = value; }
        }

        public string AnimationName
        {
            get { return _animationName; }
            set { _animationName = value; }
        }

        public GameObject TargetGameObject
        {
            get { return _targetGameObject; }
            set { _targetGameObject = value; }
        }

        #region IAnimationEvent implementation

        public void Enter()
        {
        }

        public void Play()
        {
            // The IsPlaying guard keeps a repeated Play from starting the same sound a second
            // time.
            if (!_sound.IsPlaying() && AudioSettings.IsSoundOn())
            {
                if (IsSmooth)
                {
                    // With IsSmooth, a volume change keyed by the sound's name is requested with
                    // the Smooth value and no callback before playback starts.
                    VolumeController.Instance.ChangeSoundVolume(_sound.ToString(), Smooth, null);
                }
                
                _sound.Play(TargetGameObject.transform);
            }
        }

        public void Stop()
        {
            if (_sound.IsPlaying())
            {
                if (IsSmooth)
                {
                    // The stop is passed as the volume change's callback rather than called
                    // directly, so the sound is not stopped here.
                    VolumeController.Instance.ChangeSoundVolume(_sound.ToString(), Smooth, () => _sound.Stop(TargetGameObject.transform));
                }
                else
                {
                    _sound.Stop(TargetGameObject.transform);
                }
            }
        }

        /// <summary>
        /// Unlike Stop, Leave skips the IsPlaying check and always requests the stop.
        /// </summary>
        public void Leave()
        {
            if (IsSmooth)
            {
                VolumeController.Instance.ChangeSoundVolume(_sound.ToString(), Smooth, () => _sound.Stop(TargetGameObject.transform));
            }
            else
            {
                _sound.Stop(TargetGameObject.transform);
            }
        }

        #endregion
    }
}
