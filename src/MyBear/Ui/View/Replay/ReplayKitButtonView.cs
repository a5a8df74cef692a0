/*
 * Links a click toggle to ReplayKitController. Init mirrors the recording state onto the toggle,
 * makes clicks toggle recording and can destroy the button once recording stops. Start removes the
 * game object through Destroy.
 */
using MyBear.Controllers.Replay;
using UniRx;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace MyBear.UI.View.Replay
{
    [RequireComponent(typeof(global::Controllers.Ui.ToggleWithClick))]
    public class ReplayKitButtonView : SceneObject
    {
        [SerializeField] private bool _destroyOnStopRecording;

        private global::Controllers.Ui.ToggleWithClick _toggle;

        [Dependency]
        public ReplayKitController ReplayKitController { get; set; }

        private void Start()
        {
            Destroy();
        }

        private void Init()
        {
            _toggle = GetComponent<global::Controllers.Ui.ToggleWithClick>();
            // Clicks go through OnClick instead of the toggle's own value change.
            _toggle.OnClick += OnClick;
            _toggle.isOn = ReplayKitController.IsRecording;
            ReplayKitController.SubjectIsRecordingChanged.Subscribe(b => { _toggle.isOn = b; }).AddTo(this);
            if (_destroyOnStopRecording)
            {
                // When _destroyOnStopRecording is set, a false recording state destroys the
                // button; the subscription lasts only as long as this object.
                ReplayKitController.SubjectIsRecordingChanged.Subscribe(b =>
                 {
                     if (b == false)
                     {
                         Destroy(gameObject);
                     }
                 }).AddTo(this);
            }
        }

        private void Destroy()
        {
            Destroy(gameObject);
        }

        private void OnClick()
        {
            ReplayKitController.ToggleRecording();
            // Re-reads IsRecording after toggling, so the toggle shows the controller's actual
            // state and not just the click.
            _toggle.isOn = ReplayKitController.IsRecording;
        }
    }
}
