/*
 * Captures microphone input and plays recorded speech back pitched up. Once enabled,
 * DelayedInitAudio starts a looping 30-second microphone clip on a muted AudioSource and builds an
 * AudioAnalyzer over it. Update then drives a state machine: BackgroundListening waits for a
 * voice, Recording marks where speech began and waits for silence, and Speaking copies the buffer
 * into _audioPlayer and plays the fragment at TargetPitch until its length runs out. Events report
 * the transitions. All times are positions in the ring buffer, so intervals wrap at ClipLengthSec.
 */
using System;
using System.Collections;
using DRARITEC.Generic;
using DRARITEC.Generic.Extensions;
using MyBear.Game;
using UnityEngine;

namespace MyBear.Audio
{
    [RequireComponent(typeof(AudioSource))]
    public class AudioRecorder : MonoBehaviour, IAudioRecorder
    {
        /// <summary>
        /// Playback source for recorded fragments; it must be assigned before initialization, since
        /// InitAudioSources configures and fills it.
        /// </summary>
        [SerializeField] private AudioSource _audioPlayer;

        #region Fields

        private const float MinVoiceDuration = 0.1f; // seconds
        /// <summary>
        /// Length of the looping microphone ring buffer; every wrap-around correction adds this
        /// value.
        /// </summary>
        private const int ClipLengthSec = 30; // seconds

        private float _backStepTime = 0.1f; // seconds, back the start record time a little for more smooth record.

        private RecorderState _state;
        /// <summary>
        /// Warm-up that BackgroundListening waits, in unscaled time, after each entry before a
        /// detected voice may start recording.
        /// </summary>
        private float _minBackgroundListeningDelay = 0.5f;
        private bool _recognitionEnabled;
        private int _frequency;
        private float _startRecordTime;
        private float _recordDuration;
        private float _prevAudioTime;
        private float[] _audioSamples;
        private float _backgroundListeningDelay;
        private bool _enabled;
        private AudioSource _audio;
        private AudioAnalyzer _audioAnalyzer;

        public float TargetPitch = 1.3f;

        #endregion

        #region Properties

        public bool VoiceRecognitionEnabled
        {
            get { return _recognitionEnabled; }
        }

        #endregion

        #region Events

        public event Action StartedListening;
        public event Action StoppedListening;
        public event Action TalkingCancelled;
        public event Action<AudioSource, float> TalkingStarted;
        public event Action TalkingStopped;

        #endregion

        #region UnityEvents

        /// <summary>
        /// The _enabled flag stops repeated calls, including the one from OnApplicationPause, from
        /// launching a second init coroutine.
        /// </summary>
        public void OnEnable()
        {
            if (_enabled)
            {
                return;
            }

            _enabled = true;
            StartCoroutine(DelayedInitAudio());
        }

        /// <summary>
        /// Dropping _audio and returning to NotInitialized turns Update into a no-op until init
        /// runs again.
        /// </summary>
        public void OnDisable()
        {
            _enabled = false;

            _audio = null;
            _state = RecorderState.NotInitialized;

            if (_audioPlayer != null)
            {
                _audioPlayer.Stop();
                _audioPlayer.clip = null;
            }
        }

        /// <summary>
        /// On resume, any talk in progress is reported cancelled and init restarts. On pause, the
        /// microphone is ended and _enabled is cleared so that the later OnEnable is not skipped.
        /// </summary>
        public void OnApplicationPause(bool pauseStatus)
        {
            if (!pauseStatus)
            {
                TalkingCancelled.Dispatch();
                OnEnable();
            }
            else
            {
                Microphone.End(null);
                _enabled = false;
            }
        }

        /// <summary>
        /// Only an actual change is logged and stored; UpdateBackgroundListening checks this flag
        /// before starting a recording.
        /// </summary>
        public void ToggleVoiceRecognition(bool enable)
        {
            if (_recognitionEnabled == enable)
            {
                return;
            }

            Debug.Log("<color=#4C4C99>Voice recognition " + (enable ? "enabled" : "disabled") + "</color>");
            _recognitionEnabled = enable;
        }

        /// <summary>
        /// Only Recording or Speaking can be cancelled; cancelling fires TalkingCancelled and
        /// returns to BackgroundListening, which also stops playback.
        /// </summary>
        public void Interrupt()
        {
            if (_state != RecorderState.Recording && _state != RecorderState.Speaking)
            {
                return;
            }

            TalkingCancelled.Dispatch();
            StartBackgroundListening();
        }

        /// <summary>
        /// The analyzer is updated every frame in any initialized state before the state step runs,
        /// so its silence and voice readings are current when read.
        /// </summary>
        public void Update()
        {
            if (_state == RecorderState.NotInitialized)
            {
                return;
            }

            _audioAnalyzer.Update();

            if (_state == RecorderState.BackgroundListening)
            {
                UpdateBackgroundListening();
            }
            else if (_state == RecorderState.Recording)
            {
                UpdateRecording();
            }
            else if (_state == RecorderState.Speaking)
            {
                UpdateTalking();
            }
        }

        #endregion

        /// <summary>
        /// Stops with a warning when no microphone exists. Otherwise it picks a sample rate and
        /// waits for an AudioSource on this object. It then starts capture and waits frame by frame
        /// until the microphone reports written data before playing and analysing.
        /// </summary>
        private IEnumerator DelayedInitAudio()
        {
            if (Microphone.devices.Length == 0)
            {
                Debug.LogWarning("Microphone not found!");
                yield break;
            }

            foreach (var device in Microphone.devices)
            {
                Debug.Log("Microphone found: " + device);
            }

            // Must precede InitAudioSources, which records at _frequency.
            CheckDeviceCaps();

            while (GetComponent<AudioSource>() == null || GetComponent<AudioSource>().transform != transform)
            {
                yield return null;
            }

            _audio = GetComponent<AudioSource>();

            InitAudioSources();

            int counter = 0;

            int pos;

            //wait for correct microhpone position (for non-web builds)
            do
            {
                // A position of 0 or less means nothing has been captured yet, so the loop yields
                // a frame and polls again, logging every 1000 polls.
                pos = Microphone.GetPosition(null);
                counter++;

                if (counter % 1000 == 0)
                {
                    Debug.Log("Microphone.GetPosition(null) = " +
                              pos + ". Counter: " + counter);
                }

                if (pos <= 0)
                {
                    yield return null;
                }
            } while (pos <= 0);

            Debug.Log("Microphone.GetPosition(null) completed");

            // The capture source plays muted; its time is the current ring-buffer position read by
            // StartRecording and StartTalking.
            _audio.Play();

            _audioAnalyzer = new AudioAnalyzer(_audio);

            StartBackgroundListening();
            // Runs one state step immediately instead of waiting for the next frame.
            Update();
        }

        /// <summary>
        /// Records from the default device into a looping ClipLengthSec clip. The player clip gets
        /// the same sample count, channels and rate so that whole-buffer copies line up.
        /// _audioSamples holds samples times channels values, which is one full copy.
        /// </summary>
        private void InitAudioSources()
        {
            _audio.clip = Microphone.Start(null, true, ClipLengthSec, _frequency);
            _audio.pitch = 1;
            _audio.time = 0;
            _audio.loop = true;
            _audio.mute = true;
            _audio.playOnAwake = false;

            _audioPlayer.clip = AudioClip.Create("Player", _audio.clip.samples, _audio.clip.channels, _frequency, false);
            _audioPlayer.pitch = TargetPitch;
            _audioPlayer.time = 0;
            _audioPlayer.loop = true;
            _audioPlayer.mute = false;
            _audioPlayer.playOnAwake = false;

            _audioSamples = new float[_audio.clip.samples * _audio.clip.channels];
        }

        /// <summary>
        /// Prefers 44100 Hz, raised to the device minimum when that is higher and lowered to a
        /// positive maximum when that is lower. For example, caps 8000..16000 give 16000, and caps
        /// 0..0 keep 44100.
        /// </summary>
        private void CheckDeviceCaps()
        {
            int minFreq, maxFreq;
            // Caps are read from the first listed device, while recording uses the default device.
            Microphone.GetDeviceCaps(Microphone.devices[0], out minFreq, out maxFreq);

            Debug.Log("Min freq: " + minFreq);
            Debug.Log("Max freq: " + maxFreq);

            _frequency = 44100;

            if (minFreq > 44100)
            {
                _frequency = minFreq;
            }

            if (maxFreq < _frequency && maxFreq > 0)
            {
                _frequency = maxFreq;
            }
        }

        /// <summary>
        /// Repeated calls while already Recording leave the stored start point untouched.
        /// </summary>
        private void StartRecording()
        {
            if (_state == RecorderState.Recording)
            {
                return;
            }

            _state = RecorderState.Recording;

            //storing start record point.
            _startRecordTime = _audio.time - _backStepTime;

            // Backing up _backStepTime can pass the buffer start; for example, time 0.05 gives
            // -0.05, which wraps to 29.95.
            if (_startRecordTime < 0)
            {
                _startRecordTime += ClipLengthSec;
            }

            if (StartedListening != null)
            {
                StartedListening();
            }
        }

        /// <summary>
        /// Once the analyzer reports at least MinSilenceTime of silence, the fragment length is the
        /// mic position minus start and back-step, wrapped, minus the trailing silence. For
        /// example, start 10.0, mic 12.5 s and silence 0.5 give 12.5 - 10.0 - 0.1 = 2.4, then 1.9.
        /// Anything over MinVoiceDuration is played back, and anything shorter is cancelled as
        /// noise.
        /// </summary>
        private void UpdateRecording()
        {
            if (_audioAnalyzer.SilenceTime >= _audioAnalyzer.MinSilenceTime)
            {
                int micPosSamples = Microphone.GetPosition(null);
                float micPosSeconds = (float) micPosSamples/_frequency;
                float recordDuration = micPosSeconds - _startRecordTime - _backStepTime;
                if (recordDuration < 0)
                {
                    recordDuration += ClipLengthSec;
                }
                recordDuration -= _audioAnalyzer.MinSilenceTime;

                Debug.Log("Mic position (seconds): " + micPosSeconds);
                Debug.Log("Clip frequency: " + _audio.clip.frequency);
                Debug.Log("Duration: " + recordDuration);
                Debug.Log("Silence time: " + _audioAnalyzer.SilenceTime);
                Debug.Log("Mic position (samples): " + micPosSamples);

                if (recordDuration > MinVoiceDuration)
                {
                    StartTalking();
                }
                else
                {
                    Interrupt();
                }

                // Cleared after either outcome, so the next recording needs fresh silence.
                _audioAnalyzer.ResetSilenceTime();
            }
            else if (_audio.time < _startRecordTime && _audio.time > _startRecordTime - 1.0f)
            {
                // Capture time lies within one second before the start point only after nearly a
                // full lap of the buffer, so playback is forced before the recording overwrites
                // its own beginning.
                StartTalking();
            }
        }

        /// <summary>
        /// Measures from _startRecordTime to the current capture time, using clip length when the
        /// end has wrapped; for example, start 28 and end 3 give 30 - 28 + 3 = 5 s.
        /// </summary>
        private void StartTalking()
        {
            _state = RecorderState.Speaking;

            //storing stop record point.
            float endRecordTime = _audio.time;

            //calculate record duration.
            _recordDuration = endRecordTime > _startRecordTime ?
                    endRecordTime - _startRecordTime : _audio.clip.length - _startRecordTime + endRecordTime;

            //copying audio data from recording to playback buffer.
            _audio.clip.GetData(_audioSamples, 0);
            // Copying the whole buffer keeps sample positions equal in both clips, so the player's
            // time addresses the same audio as the capture time.
            _audioPlayer.clip.SetData(_audioSamples, 0);

            //playing recorded fragment from _startRecordTime to _recordDuration
            _audioPlayer.time = _startRecordTime;
            // The player loops, so a fragment crossing the buffer end continues from 0.
            _audioPlayer.Play();

            //storing playback time, to determine delta of one frame.
            _prevAudioTime = _audioPlayer.time;

            // Listeners receive the player source and the fragment length in clip seconds.
            StoppedListening.Dispatch();
            TalkingStarted.Dispatch(_audioPlayer, _recordDuration);
        }

        /// <summary>
        /// Counts down _recordDuration by how far the player's clip time moved since last frame.
        /// The fragment therefore ends after its clip-time length at any TargetPitch.
        /// </summary>
        private void UpdateTalking()
        {
            float delta;

            //get audio player time.
            float audioTime = _audioPlayer.time;

            //count delta, from prev loop.
            delta = audioTime - _prevAudioTime;

            //if time rewind, i.e. prevTime > curTime, continue count delta.
            if (delta < -Mathf.Epsilon)
            {
                // A backward jump means the looping player wrapped; for example, prev 29.8 and now
                // 0.3 give 30 - 29.8 + 0.3 = 0.5.
                delta = ClipLengthSec - _prevAudioTime + audioTime;
            }

            //store time for count next delta.
            _prevAudioTime = audioTime;

            //count out record time.
            _recordDuration -= delta;

            //if record complete, stop player and restart recording.
            if (_recordDuration <= 0)
            {
                // With the fragment used up, playback stops, TalkingStopped fires and listening
                // resumes.
                StopTalking();
                StartBackgroundListening();
            }
        }

        private void StopTalking()
        {
            _audioPlayer.Stop();
            TalkingStopped.Dispatch();
        }

        /// <summary>
        /// Resetting the delay makes every return to listening wait the full warm-up again.
        /// </summary>
        private void StartBackgroundListening()
        {
            if (_audioPlayer.isPlaying)
            {
                _audioPlayer.Stop();
            }

            _state = RecorderState.BackgroundListening;
            _backgroundListeningDelay = 0;
        }

        /// <summary>
        /// Checks in order that the warm-up has elapsed, recognition is on and a voice is detected,
        /// and records only when all three pass. The delay keeps growing while recognition is off.
        /// </summary>
        private void UpdateBackgroundListening()
        {
            _backgroundListeningDelay += Time.unscaledDeltaTime;

            if (_backgroundListeningDelay < _minBackgroundListeningDelay)
            {
                return;
            }

            if (!_recognitionEnabled)
            {
                return;
            }

            if (!_audioAnalyzer.HumanVoiceDetected)
            {
                return;
            }

            StartRecording();
        }

        /// <summary>
        /// NotInitialized holds until DelayedInitAudio finishes and again after OnDisable.
        /// </summary>
        private enum RecorderState
        {
            NotInitialized,
            BackgroundListening,
            Recording,
            Speaking
        }

#pragma warning disable 0414
        [SerializeField]
        private bool _debug = true;
#pragma warning restore 0414

    }
}
