/*
 * The birds in the room: calling an event of the config sets its trigger on the birds' animator and plays its sound.
 */
using Config.MyBearConfig.InteractiveBird;
using DRARITEC.Audio;
using MyBear.UI;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace InteractiveBird
{
    public class InteractiveBirdsController : SceneObject
    {
        [Dependency]
        public ConfigProviderProxy ConfigProviderProxy { get; set; }

        [SerializeField] private Animator _animator;

        private InteractiveBirdConfig Config
        {
            get { return ConfigProviderProxy.ConfigProvider.InteractiveBirdConfig; }
        }

        public int EventsCount
        {
            get { return Config.Events.Count; }
        }

        public void CallEvent(int index)
        {
            var birdEvent = Config.Events[index];
            _animator.SetTrigger(birdEvent.Trigger);
            birdEvent.Sound.Play();
        }
    }
}
