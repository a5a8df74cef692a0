/*
 * Places, rotates and scales this object each LateUpdate so that its local segment from PointBgn
 * to PointEnd runs from the first mount object to the second. Start caches the segment in scaled
 * local space. Stretch grows it along a chosen stretch direction until it matches the distance
 * between the mount points. It then aims it along that line and sets the position so the begin
 * point sits on the first mount. Mount objects flagged UserDefined are skipped by the IMountableFX
 * indexing. LateUpdate reads slots 0 and 1 directly.
 */
namespace DRARITEC.Animation
{
    using System;
    using UnityEngine;

    public class StretchFX : MonoBehaviour, IMountableFX
    {
        [Serializable]
        public class MountObject
        {
            public Transform Object;
            public bool UserDefined;
        }

        public MountObject[] MountObjects = new[] { new MountObject(), new MountObject() };

        public Vector3 PointBgn;
        public Vector3 PointEnd;

        public Vector3 StretchDir = new Vector3(1, 0, 0);

        public bool AutoStretchDir;

        public Vector3 ViewDir = new Vector3(0, 0, 1);
        public bool ViewDirByCamera;

        private Vector3 _bgn;
        private Vector3 _end;
        private Vector3 _segmentDir;
        private float _segmentLen;
        private Vector3 _origScale;
        private Vector3 _stretchDir;

        /// <summary>
        /// Counts only the slots that are not UserDefined; those are the ones callers fill by
        /// index.
        /// </summary>
        public int MountPointsCount
        {
            get
            {
                var ret = 0;
                foreach (var mountObject in this.MountObjects)
                {
                    if (!mountObject.UserDefined)
                        ret++;
                }

                return ret;
            }
        }

        /// <summary>
        /// idx counts only slots that are not UserDefined; the target is the (idx+1)th such slot.
        /// For example, with [user, auto, auto], idx 1 sets array slot 2. Throws when there are
        /// fewer such slots than idx+1.
        /// </summary>
        public void SetMountPoint(int idx, Transform obj)
        {
            foreach (var mountObject in this.MountObjects)
            {
                if (!mountObject.UserDefined)
                    idx--;

                if (idx == -1)
                {
                    mountObject.Object = obj;
                    break;
                }
            }

            if (idx >= 0)
            {
                throw new ArgumentOutOfRangeException("Index of mount points for '" + name + "' is out of range");
            }
        }

        public Transform GetMountPoint(int idx)
        {
            foreach (var mountObject in this.MountObjects)
            {
                if (!mountObject.UserDefined)
                    idx--;

                if (idx == -1)
                    return mountObject.Object;
            }

            throw new ArgumentOutOfRangeException("Index of mount points for '" + name + "' is out of range");
        }

        /// <summary>
        /// _bgn and _end include the starting scale, and _segmentLen is the unstretched length.
        /// Without AutoStretchDir, stretching follows the normalized StretchDir instead of the
        /// segment.
        /// </summary>
        private void Start()
        {
            this._origScale = this.transform.localScale;
            this._bgn = Vector3.Scale(this.PointBgn, this._origScale);
            this._end = Vector3.Scale(this.PointEnd, this._origScale);

            this._segmentDir = (this._end - this._bgn).normalized;
            this._segmentLen = (this._end - this._bgn).magnitude;
            this._stretchDir = this.AutoStretchDir ? this._segmentDir : StretchDir.normalized;
        }

        private void LateUpdate()
        {
            var from = this.MountObjects[0].Object;
            var to = this.MountObjects[1].Object;

            if (from != null && to != null)
            {
                Stretch(from.position, to.position);
            }
        }

        private void Stretch(Vector3 from, Vector3 to)
        {
            var dir = to - from;
            var segPoints = this._segmentDir * this._segmentLen;

            var dot = Vector3.Dot(this._segmentDir, this._stretchDir);
            var d = dir.sqrMagnitude;
            var ll = this._segmentLen;

            // Solves |segPoints + t·stretchDir| = |to − from| for t. For example, stretchDir along
            // the segment (dot 1), length 2 and distance 3 give d=9, dotll=9 and an offset of
            // 3−2=1. A negative value is clamped to 0 before the square root.
            var dotll = ll * ll * (dot * dot - 1) + d;
            var offset = this._stretchDir * (Mathf.Sqrt(Mathf.Max(dotll, 0)) - ll * dot);

            var scalePoints = segPoints + offset;

            // Per-axis ratio of stretched to original segment. An axis where the segment has no
            // component keeps a factor of 1. In the example above, with the segment along x, this
            // gives x factor 1.5.
            var invertScale = new Vector3((Mathf.Abs(segPoints.x) > Mathf.Epsilon) ? scalePoints.x / segPoints.x : 1, (Mathf.Abs(segPoints.y) > Mathf.Epsilon) ? scalePoints.y / segPoints.y : 1, (Mathf.Abs(segPoints.z) > Mathf.Epsilon) ? scalePoints.z / segPoints.z : 1);

            // invertRot undoes the orientation of the stretched segment, built with an up vector
            // derived from world up. rot then points forward along from→to, with up at right
            // angles to both that line and ViewDir. The product maps the local segment onto the
            // world line.
            var apex = Vector3.Cross(scalePoints, Vector3.Cross(Vector3.up, scalePoints).normalized);
            var invertRot = Quaternion.Inverse(Quaternion.LookRotation(scalePoints, apex));

            var rot = Quaternion.LookRotation(dir, Vector3.Cross(dir, this.ViewDir).normalized);
            this.transform.rotation = rot * invertRot;

            // Shifts the object so its scaled, rotated begin point lands on from.
            this.transform.position = from - this.transform.rotation * Vector3.Scale(this._bgn, invertScale);
            this.transform.localScale = Vector3.Scale(this._origScale, invertScale);
        }

        /// <summary>
        /// Runs once per rendering camera. ViewDir takes the forward direction of the last camera
        /// whose culling mask includes this object's layer.
        /// </summary>
        private void OnRenderObject()
        {
            if (!this.ViewDirByCamera || Camera.current == null)
                return;

            if ((Camera.current.cullingMask & (1 << gameObject.layer)) != 0)
            {
                this.ViewDir = Camera.current.transform.forward;
            }
        }
    }
}
