/*
 * On Awake, runs the base Awake and then spawns a copy of the serialized prefab that survives
 * scene loads.
 */
using DarkTonic.MasterAudio;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace DRARITEC.Audio
{
    public class SoundController : SceneObject
    {
        [SerializeField]
        private GameObject _soundControllerPrefab;

        public override void Awake()
        {
            base.Awake();
            DontDestroyOnLoad(Instantiate(_soundControllerPrefab));
        }

        public void Start()
        {
        }
    }
}
