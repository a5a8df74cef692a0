/*
 * Binds the sound and music toggles to AudioSettings. Start copies the stored on/off states into
 * the toggles and then writes each later change back.
 */
using DRARITEC.Audio;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.UI;
using AudioSettings = DRARITEC.Audio.AudioSettings;

namespace MyBear.UI.View
{
    public class SettingsView : SceneObject
    {
        public Toggle Sound;
        public Toggle Music;

        private void Start()
        {
            Sound.isOn = AudioSettings.IsSoundOn();
            Music.isOn = AudioSettings.IsMusicOn();

            // Listeners are added only after isOn is set, so the initial sync does not echo back
            // into AudioSettings.
            Sound.onValueChanged.AddListener(b => AudioSettings.ChangeSoundSetting(b));
            Music.onValueChanged.AddListener(b => AudioSettings.ChangeMusicSettings(b));
        }
    }
}
