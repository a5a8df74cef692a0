namespace DRARITEC.Animation
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Serialization;
    using DRARITEC.Audio;
    using UnityEngine;

    public class CharacterAnimationControllerXmlProxy
    {
        [XmlAttribute("Name")]
        public string Name;

        [XmlArray("AudioEvents")]
        public List<AudioEventProxy> AudioEvents = new List<AudioEventProxy>();

        [XmlArray("CompositeFXEvents")]
        public List<CompositeFXProxy> CompositeFXEvents = new List<CompositeFXProxy>();

        public CharacterAnimationControllerXmlProxy()
        {

        }

        public CharacterAnimationControllerXmlProxy(string name, BaseAnimationController controller, List<AnimationStateInfo> animationStateInfos = null)
        {
            Name = name;
            AddAudioEvents(controller.AnimationEvents.OfType<SoundAnimationEvent>(), animationStateInfos);
            AddCompositeFxEvents(controller.AnimationEvents.OfType<CompositeFXEvent>(), animationStateInfos);

            Debug.Log(string.Format("Made a backup for \"{0}\".", controller.name));
        }

        public void LoadSettings(ref BaseAnimationController controller)
        {
            controller.AnimationEvents = new List<IAnimationEvent>();

            foreach (var audioEvent in AudioEvents)
            {
                var target = new SoundAnimationEvent();
                audioEvent.LoadSettings(ref target, controller.transform);
                controller.AnimationEvents.Add(target);
            }

            foreach (var compositeFxEvent in CompositeFXEvents)
            {
                var target = new CompositeFXEvent();
                compositeFxEvent.LoadSettings(ref target, controller.transform);
                controller.AnimationEvents.Add(target);
            }

            Debug.Log(string.Format("Restored events count: {0} audio, {1} composite fx", AudioEvents.Count, CompositeFXEvents.Count));

            Debug.Log(string.Format("\"{0}\" restored from backup.", controller.name));
        }

        private void AddAudioEvents(IEnumerable<SoundAnimationEvent> events, List<AnimationStateInfo> animationStateInfos)
        {
            foreach (var soundAnimationEvent in events)
            {
                if (string.IsNullOrEmpty(soundAnimationEvent.SubStateName))
                {
                    AudioEvents.Add(new AudioEventProxy(soundAnimationEvent));
                }
                else
                {
                    AudioEvent(soundAnimationEvent, animationStateInfos);
                }
            }
        }

        private void AudioEvent(SoundAnimationEvent eventAE, List<AnimationStateInfo> animationStateInfos)
        {
            foreach (var animationStateInfo in animationStateInfos)
            {
                if (animationStateInfo.FullName == eventAE.AnimationName || Contains(animationStateInfo.FullName.Split('.'), eventAE.AnimationName.Split('.')))
                {
                    if (animationStateInfo.Child != null)
                    {
                        AudioEvent(eventAE, animationStateInfo.Child);
                    }
                    else
                    {
                        var tmp = eventAE.AnimationName;
                        eventAE.AnimationName = animationStateInfo.FullName;
                        AudioEvents.Add(new AudioEventProxy(eventAE));
                        eventAE.AnimationName = tmp;
                    }
                }
                else if (animationStateInfo.Child != null)
                {
                    AudioEvent(eventAE, animationStateInfo.Child);
                }
            }
        }

        private void AddCompositeFxEvents(IEnumerable<CompositeFXEvent> events, List<AnimationStateInfo> animationStateInfos)
        {
            foreach (var compositeFxEvent in events)
            {
                if (string.IsNullOrEmpty(compositeFxEvent.SubStateName))
                {
                    CompositeFXEvents.Add(new CompositeFXProxy(compositeFxEvent));
                }
                else
                {
                    CompositeFXEvent(compositeFxEvent, animationStateInfos);
                }
            }
        }

        private void CompositeFXEvent(CompositeFXEvent eventFX, List<AnimationStateInfo> animationStateInfos)
        {
            foreach (var animationStateInfo in animationStateInfos)
            {
                if (animationStateInfo.FullName == eventFX.AnimationName || Contains(animationStateInfo.FullName.Split('.'), eventFX.AnimationName.Split('.')))
                {
                    if (animationStateInfo.Child != null)
                    {
                        CompositeFXEvent(eventFX, animationStateInfo.Child);
                    }
                    else
                    {
                        var tmp = eventFX.AnimationName;
                        eventFX.AnimationName = animationStateInfo.FullName;
                        CompositeFXEvents.Add(new CompositeFXProxy(eventFX));
                        eventFX.AnimationName = tmp;
                    }
                }
                else if (animationStateInfo.Child != null)
                {
                    CompositeFXEvent(eventFX, animationStateInfo.Child);
                }
            }
        }

        private bool Contains(string[] fullNames, string[] names)
        {
            foreach(var name in names)
            {
                if (!fullNames.Contains(name))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
