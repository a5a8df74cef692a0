/*
 * Backs up and restores the sound and composite-FX animation events of a BaseAnimationController
 * as XML. Backing up filters the controller's event list by type. Events without a sub-state
 * become one proxy each. Events with a sub-state are expanded into one proxy per matching leaf
 * animation state, by walking the supplied state tree. Restoring throws away the controller's
 * current event list and rebuilds it from the proxies, audio events first and composite-FX events
 * after.
 */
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

        /// <summary>
        /// animationStateInfos must be supplied whenever any event has a SubStateName, because the
        /// per-state expansion enumerates it.
        /// </summary>
        public CharacterAnimationControllerXmlProxy(string name, BaseAnimationController controller, List<AnimationStateInfo> animationStateInfos = null)
        {
            Name = name;
            AddAudioEvents(controller.AnimationEvents.OfType<SoundAnimationEvent>(), animationStateInfos);
            AddCompositeFxEvents(controller.AnimationEvents.OfType<CompositeFXEvent>(), animationStateInfos);

            Debug.Log(string.Format("Made a backup for \"{0}\".", controller.name));
        }

        public void LoadSettings(ref BaseAnimationController controller)
        {
            // Any events the controller held before the restore are dropped, not merged.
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
                    AddAudioEventPerState(soundAnimationEvent, animationStateInfos);
                }
            }
        }

        /// <summary>
        /// Walks the state tree recursively and adds one proxy for each leaf state that matches the
        /// event. A state matches if its full name equals AnimationName, or if every dot-separated
        /// segment of AnimationName appears among the state's segments. For example, "Base
        /// Layer.Attack" matches "Base Layer.Attack.Swing". A matching state that has children does
        /// not produce a proxy itself; its children are tested in turn. A state that does not match
        /// still has its children searched.
        /// </summary>
        private void AddAudioEventPerState(SoundAnimationEvent soundEvent, List<AnimationStateInfo> animationStateInfos)
        {
            foreach (var animationStateInfo in animationStateInfos)
            {
                if (animationStateInfo.FullName == soundEvent.AnimationName || Contains(animationStateInfo.FullName.Split('.'), soundEvent.AnimationName.Split('.')))
                {
                    if (animationStateInfo.Child != null)
                    {
                        AddAudioEventPerState(soundEvent, animationStateInfo.Child);
                    }
                    else
                    {
                        // Puts the leaf state's full name on the live event only long enough for
                        // the proxy constructor to copy it, then restores the original name. Later
                        // comparisons in this walk, and the controller's own event, keep using the
                        // unchanged name.
                        var tmp = soundEvent.AnimationName;
                        soundEvent.AnimationName = animationStateInfo.FullName;
                        AudioEvents.Add(new AudioEventProxy(soundEvent));
                        soundEvent.AnimationName = tmp;
                    }
                }
                else if (animationStateInfo.Child != null)
                {
                    AddAudioEventPerState(soundEvent, animationStateInfo.Child);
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
                    AddCompositeFxEventPerState(compositeFxEvent, animationStateInfos);
                }
            }
        }

        /// <summary>
        /// Mirrors AddAudioEventPerState for composite-FX events, with the same matching,
        /// recursion, leaf-only output and temporary name swap.
        /// </summary>
        private void AddCompositeFxEventPerState(CompositeFXEvent fxEvent, List<AnimationStateInfo> animationStateInfos)
        {
            foreach (var animationStateInfo in animationStateInfos)
            {
                if (animationStateInfo.FullName == fxEvent.AnimationName || Contains(animationStateInfo.FullName.Split('.'), fxEvent.AnimationName.Split('.')))
                {
                    if (animationStateInfo.Child != null)
                    {
                        AddCompositeFxEventPerState(fxEvent, animationStateInfo.Child);
                    }
                    else
                    {
                        var tmp = fxEvent.AnimationName;
                        fxEvent.AnimationName = animationStateInfo.FullName;
                        CompositeFXEvents.Add(new CompositeFXProxy(fxEvent));
                        fxEvent.AnimationName = tmp;
                    }
                }
                else if (animationStateInfo.Child != null)
                {
                    AddCompositeFxEventPerState(fxEvent, animationStateInfo.Child);
                }
            }
        }

        /// <summary>
        /// Returns true when every element of names appears somewhere in fullNames, in any order.
        /// For example, ["A","B"] against ["B","X","A"] gives true. An empty names array also gives
        /// true.
        /// </summary>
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
