/*
 * Registers itself with UiController on Awake and exposes recording state, but IsApiAvailable is
 * fixed to false, so ToggleRecording returns at once and IsRecording stays false.
 */
using MyBear.Audio;
using MyBear.Ui;
using UniRx;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace MyBear.Controllers.Replay
{
    public class ReplayKitController : SceneObject
    {
        [Dependency]
        public SimpleVoiceListener SimpleVoiceListener { get; set; }
        
        [Dependency]
        public UiController UiController { get; set; }

        private bool _toggleDisabled;

        public Subject<bool> SubjectIsRecordingChanged { get { return _subjectIsRecordingChanged; } }

        public bool IsRecording { get { return _isRecording; } }

        public bool IsApiAvailable { get { return false; } }

        private bool _isRecording;

        private readonly Subject<bool> _subjectIsRecordingChanged = new Subject<bool>();

        public override void Awake()
        {
            base.Awake();
            // UiController must already be injected here, since it is dereferenced right after
            // base.Awake.
            UiController.ReplayKitController = this;
        }

        public void ToggleRecording()
        {
            if (!IsApiAvailable)
                return;
        }

        public void StopRecording()
        {
        }

        public void OnPreviewClosed(string message)
        {
            // Closing the preview turns voice input, music and sound back on together through
            // SetAudio.
            SetAudio(true);
        }

        private void ShowPreview()
        {
        }

        /// <summary>
        /// Applies one flag to the voice listener toggle and to both global music and sound
        /// settings.
        /// </summary>
        private void SetAudio(bool active)
        {
            SimpleVoiceListener.EnableFromToggle = active;
            DRARITEC.Audio.AudioSettings.ChangeMusicSettings(active);
            DRARITEC.Audio.AudioSettings.ChangeSoundSetting(active);
        }
    }
}
