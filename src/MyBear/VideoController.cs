/*
 * When the full-screen player reports the end of playback, loads StartScene by name; that scene
 * must be in the build settings.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace MyBear
{
    public class VideoController : MonoBehaviour
    {
        [SerializeField]
        private MediaPlayerCtrl _fullScreenCtrl;

        private const string StartScene = "_Start";

        private void Start()
        {
            _fullScreenCtrl.OnEnd += () => { SceneManager.LoadScene(StartScene); };
        }
    }
}
