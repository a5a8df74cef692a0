/*
 * Scene object whose Unity Update forwards each frame to the injected RuntimeTimer, which is what
 * makes scheduled timer actions fire.
 */
using DRARITEC.TimeManagement;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.Networking;

namespace DRARITEC.TimeManagement
{
    public class TimerUpdater : SceneObject
    {
        [Dependency]
        public RuntimeTimer RunTimeTimer { get; set; }


        public void Update()
        {
            RunTimeTimer.Update();
        }
        
    }
}
