/*
 * Turns a serialized cleaning effect object on or off at the caller's request.
 */
using UnityEngine;

namespace MyBear.Enviroment {
    public class CleanEffect : MonoBehaviour {

        [SerializeField]
        private GameObject _cleanFx;
        
        public void ShowCleanEffect( bool isActive ) {
            _cleanFx.SetActive( isActive );
        }
    }
}
