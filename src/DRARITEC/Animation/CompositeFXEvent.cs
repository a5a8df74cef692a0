/*
 * Plays a named entry of an FXContainer as an animation event. Play passes the entry name and the
 * mount points; Stop and Leave end the effect unless it is marked to stay on the scene. Mount
 * point 0 is kept in _mountPoint. Higher indices live in _mountPoints, which is resized on access
 * to the mount-point count the container reports for the FX name. Enter does nothing.
 */
namespace DRARITEC.Animation
{
    using System;
    using UnityEngine;

    [Serializable]
    public class CompositeFXEvent : IAnimationEvent
    {
        [SerializeField]
        public bool _stayOnScene;

        [SerializeField]
        private GameObject _mountPoint;
        
        private bool _playing;
        
        public FXContainer FXContainer;

        [SerializeField]
        private string _subStateName = string.Empty;

        [SerializeField]
        private float _timeToPlay = 1f;

        [SerializeField]
        private float _timeToStop = -1f;

        [SerializeField]
        private string _animationName = string.Empty;

        [SerializeField]
        private string _fxName = string.Empty;

        /// <summary>
        /// Slot 0 of this array is overwritten with _mountPoint in Play, so only slots 1 and up
        /// hold their own data.
        /// </summary>
        [SerializeField]
        GameObject[] _mountPoints = new GameObject[1];


        public string SubStateName
        {
            get { return _subStateName; }
            set
            {
                _subStateName = value;
            }
        }

        public float TimeToPlay
        {
            get { return _timeToPlay; }
            set
            {
                _timeToPlay = value;
            }
        }

        public float TimeToStop
        {
            get { return _timeToStop; }
            set
            {
                _timeToStop = value;
            }
        }

        public bool StayOnScene
        {
            get { return _stayOnScene; }
            set
            {
                _stayOnScene = value;
            }
        }

        public string AnimationName
        {
            get { return _animationName; }
            set
            {
                _animationName = value;
            }
        }

        public string FXName
        {
            get { return _fxName; }
            set
            {
                _fxName = value;
            }
        }

        public GameObject MountPoint
        {
            get { return _mountPoint; }
            set
            {
                _mountPoint = value;
            }
        }

        public int MountPointsCount
        {
            get
            {
                // Returns 1 when no container is assigned, which leaves room for the single
                // _mountPoint.
                return FXContainer != null ? FXContainer.GetMountPointsCount(_fxName) : 1;
            }
        }

        /// <summary>
        /// Index 0 never touches the array. Other indices first resize the array to the current
        /// count. For example, if the FX entry reports 3 mount points, the array becomes length 3
        /// and idx 1 or 2 can be read. Resizing keeps existing slots that fit.
        /// </summary>
        public GameObject GetMountPoint(int idx)
        {
            if (idx == 0)
                return _mountPoint;

            if(this._mountPoints.Length != MountPointsCount)
                Array.Resize(ref this._mountPoints, MountPointsCount);

            return this._mountPoints[idx];
        }
        
        public void SetMountPoint(int idx, GameObject obj)
        {
            if (idx == 0)
            {
                _mountPoint = obj;
            }
            else
            {
                if (this._mountPoints.Length != MountPointsCount)
                    Array.Resize(ref this._mountPoints, MountPointsCount);

                this._mountPoints[idx] = obj;
            }
        }

        public void Enter()
        {
        }

        /// <summary>
        /// Copies the main mount point into slot 0 so the container receives every mount point in
        /// index order.
        /// </summary>
        public void Play()
        {
            _mountPoints[0] = _mountPoint;
            FXContainer.Play(_fxName, _mountPoints);
            _playing = true;
        }

        public void Stop()
        {
            // _playing makes Stop do nothing unless Play ran first. _stayOnScene leaves a started
            // effect running, even through Leave.
            if (!_playing || _stayOnScene)
            {
                return;
            }
            FXContainer.Stop(_fxName);
            _playing = false;
        }

        public void Leave()
        {
            Stop();
        }
    }
}
