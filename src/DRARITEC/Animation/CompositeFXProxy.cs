/*
 * Stores one CompositeFXEvent in a form that XmlSerializer can read and write. Mount points are
 * saved as game object names. On load they are looked up again under the controller's transform.
 * The FXContainer is not saved; it is found again among the controller's components at load time.
 */
namespace DRARITEC.Animation
{
    using System.Xml.Serialization;
    using DRARITEC.Unity.Extensions;
    using UnityEngine;

    [XmlType("CompositeFX")]
    public class CompositeFXProxy
    {
        [XmlAttribute("SubStateName")]
        public string SubStateName;
        [XmlAttribute("AnimationName")]
        public string AnimName;
        [XmlAttribute("TimeToPlay")]
        public float TimeToPlay;
        [XmlAttribute("TimeToStop")]
        public float TimeToStop;
        [XmlAttribute("StayOnScene")]
        public bool StayOnScene;
        [XmlAttribute("FXName")]
        public string FXName;
        [XmlArray("MountPoints")]
        public string[] MountPoints;

        public CompositeFXProxy()
        {

        }

        public CompositeFXProxy(CompositeFXEvent parent)
        {
            SubStateName = parent.SubStateName;
            AnimName = parent.AnimationName;
            // As with audio events, a sub-state event is saved with TimeToPlay 0.
            TimeToPlay = string.IsNullOrEmpty(SubStateName) ? parent.TimeToPlay : 0f;
            TimeToStop = parent.TimeToStop;
            StayOnScene = parent.StayOnScene;
            FXName = parent.FXName;
            MountPoints = new string[parent.MountPointsCount];
            for (int i = 0; i < parent.MountPointsCount; i++)
            {
                // An empty mount-point slot is saved as a null name.
                MountPoints[i] = parent.GetMountPoint(i) != null ? parent.GetMountPoint(i).name : null;
            }
        }

        public void LoadSettings(ref CompositeFXEvent target, Transform controllerTransform)
        {
            target.SubStateName = this.SubStateName;
            target.AnimationName = AnimName;
            target.TimeToPlay = this.TimeToPlay;
            target.TimeToStop = this.TimeToStop;
            target.StayOnScene = StayOnScene;
            target.FXName = FXName;
            // This must be assigned before the mount points. SetMountPoint sizes its array for
            // indices above 0 from MountPointsCount, which asks this container.
            // GetComponentInChildren also checks the controller's own object.
            target.FXContainer = controllerTransform.GetComponentInChildren<FXContainer>();
            var i = 0;
            foreach (var mp in MountPoints)
            {
                // i follows the saved order, so the first name restores the main mount point at
                // index 0.
                target.SetMountPoint(i++, controllerTransform.gameObject.FindChildRecoursively(mp));
            }
        }
    }
}
