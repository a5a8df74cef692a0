/*
 * Stores one sound animation event in a form that XmlSerializer can read and write. The
 * constructor that takes a live event copies its settings into the proxy. LoadSettings writes them
 * back into a fresh event and binds that event to the loading controller's game object. The game
 * object is not saved.
 */
namespace DRARITEC.Animation
{
    using System.Xml.Serialization;
    using Audio;
    using UnityEngine;

    [XmlType("AudioEvent")]
    public class AudioEventProxy
    {
        [XmlAttribute("SubStateName")]
        public string SubStateName;
        [XmlAttribute("AnimationName")]
        public string AnimName;
        [XmlAttribute("TimeToPlay")]
        public float TimeToPlay;
        [XmlAttribute("TimeToStop")]
        public float TimeToStop = -1f;
        [XmlAttribute("IsSmooth")]
        public bool IsSmooth;
        [XmlAttribute("Smooth")]
        public float Smooth;
        [XmlAttribute("Sound")]
        public Sound Sound;

        public AudioEventProxy()
        {

        }

        public AudioEventProxy(SoundAnimationEvent parent)
        {
            SubStateName = parent.SubStateName;
            AnimName = parent.AnimationName;
            // Only events without a sub-state keep their start time. An event with SubStateName
            // "Hit" and TimeToPlay 0.4 is saved with 0.
            TimeToPlay = string.IsNullOrEmpty(SubStateName) ? parent.TimeToPlay : 0f;
            TimeToStop = parent.TimeToStop;
            Sound = parent.Sound;
            IsSmooth = parent.IsSmooth;
            Smooth = parent.Smooth;
        }

        /// <summary>
        /// TargetGameObject is taken from the controller doing the restore, not from saved data.
        /// The same backup can therefore be applied to another controller's object.
        /// </summary>
        public void LoadSettings(ref SoundAnimationEvent target, Transform controllerTransform)
        {
            target.SubStateName = this.SubStateName;
            target.AnimationName = AnimName;
            target.TimeToPlay = this.TimeToPlay;
            target.TimeToStop = this.TimeToStop;
            target.Sound = Sound;
            target.TargetGameObject = controllerTransform.gameObject;
            target.IsSmooth = IsSmooth;
            target.Smooth = Smooth;
        }
    }
}
