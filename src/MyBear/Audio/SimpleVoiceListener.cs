/*
 * Repeats what the player says through the character. Microphone input loops into a 30-second
 * clip, and each frame its RMS and low-band spectrum decide whether someone is speaking. The first
 * loud frame marks a start and sets the listening animation. Every later loud frame restarts a
 * one-shot delay, so SayWords runs once _minVoiceTime passes without voice, or at once near the
 * clip end. SayWords plays the captured audio from just before the start and sets the talking
 * trigger, and Update stops it at the recorded end time.
 */
using System;
using System.Timers;
using DRARITEC.Animation;
using DRARITEC.Generic;
using MyBear.Enums;
using MyBear.Game;
using MyBear.GameState;
using MyBear.Ui;
using Animation.Character;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UniRx;

namespace MyBear.Audio
{
    [RequireComponent(typeof(AudioSource))]
    public class SimpleVoiceListener : SceneObject
    {
        /// <summary>
        /// Plays the copied fragment; Update compares its time to _endTime to end playback.
        /// </summary>
        [SerializeField] private AudioSource _audioSourceOutput;
        /// <summary>
        /// This object's AudioSource, fed by the microphone and used for analysis.
        /// </summary>
        private AudioSource _audioAnalyzerSource;
        private float _startTime;
        private float _endTime;

        /// <summary>
        /// Samples and spectrum bins read per frame; Unity's GetSpectrumData needs a power of two.
        /// </summary>
        private const int SampleCount = 1024;

        private readonly float[] _samples = new float[SampleCount];

        private readonly float[] _spectrum = new float[SampleCount];

        /// <summary>
        /// Minimum RMS treated as voice, adjustable through Rms.
        /// </summary>
        private float _rmsThreshold = 0.016f;
        /// <summary>
        /// Seconds without voice before playback starts, adjustable through VoiceTime.
        /// </summary>
        private float _minVoiceTime = 1.0f;
        /// <summary>
        /// Playback starts this much before the detected start, clamped at 0.
        /// </summary>
        private float _timeDelta = 0.01f;
        private IDisposable _timer;
        private IDisposable _micTimer;
        private bool _talking;
        private bool _listening = true;
        private CharacterAnimationController _controller;
        private const string TalkingTrigger = "Talking";
        private const string ListeningTrigger = "Listening";
        private const string StopTalking = "StopTalking";
        private const string ResetListening = "Reset_listening";
        private bool _voiceEnableFromToggle;
        /// <summary>
        /// HumanFreq maps hertz to spectrum bins using this rate.
        /// </summary>
        private const int Frequency = 48000;
        private int _clipLength = 30;
        private AudioClip _outputclip;
        private bool _record;
        private bool _voiceListeningEnableFromAnim;

        /// <summary>
        /// True only in the four rooms listed; elsewhere Update skips listening.
        /// </summary>
        private bool VoiceListeningEnableFromScene
        {
            get
            {
                return (EnvironmentStateController.CurrentState == EnviromentEnum.Bathroom ||
                        EnvironmentStateController.CurrentState == EnviromentEnum.Bedroom ||
                        EnvironmentStateController.CurrentState == EnviromentEnum.Playroom ||
                        EnvironmentStateController.CurrentState == EnviromentEnum.Kitchen);
            }
        }

        [Dependency]
        public EnvironmentStateController EnvironmentStateController { get; set; }

        [Dependency]
        public UiController UiController { get; set; }

        [Dependency]
        public MessageWindowController MessageWindowController { get; set; }

        [Dependency]
        public GameStateProvider GameStateProvider { get; set; }

        /// <summary>
        /// Setting true restarts the microphone each time; setting false resets playback and
        /// animation and ends the microphone.
        /// </summary>
        public bool EnableFromToggle
        {
            get
            {
                return _voiceEnableFromToggle;
            }
            set
            {
                _voiceEnableFromToggle = value;
                if (value)
                {
                    StartMIcro();
                }
                else
                {
                    ResetVoiceListener();
                    Microphone.End(null);
                }

            }
        }

        public bool VoiceListeningEnableFromAnim
        {
            get
            {
                return _voiceListeningEnableFromAnim;               
            }
            set
            {
                _voiceListeningEnableFromAnim = value;
            }
        }

        public float Rms
        {
            get
            {
                return _rmsThreshold;
            }
            set
            {
                _rmsThreshold = value;
            }
        }

        public float VoiceTime
        {
            get
            {
                return _minVoiceTime;
            }
            set
            {
                _minVoiceTime = value;
            }
        }

        /// <summary>
        /// UI blocking of the recorder and the character getting into bed both reset the listener;
        /// the animation gate starts open.
        /// </summary>
        private void Start()
        {
            _audioAnalyzerSource = GetComponent<AudioSource>();
            UiController.OnUiBlockSoundRecorder += (b) => 
            {
                ResetVoiceListener();
            };
            VoiceListeningEnableFromAnim = true;
            GameStateProvider.Fatigue.InBedChange += FatigueOnInBedChange;
        }

        private void FatigueOnInBedChange(bool inBed)
        {
            if (inBed)
            {
                ResetVoiceListener();
            }
        }

        /// <summary>
        /// Releases the old output clip's data. It returns early with no microphone or no clip,
        /// otherwise recording looping _clipLength seconds at 44100 Hz into a same-sized output
        /// clip. A per-frame check then plays the capture source once the mic position passes 1 and
        /// disposes itself.
        /// </summary>
        private void StartMIcro()
        {
            if (_outputclip != null)
            {
                _outputclip.UnloadAudioData();
            }
            if(Microphone.devices.Length == 0)
                return;
            _audioAnalyzerSource.clip = Microphone.Start(null, true, _clipLength, 44100);
            if (_audioAnalyzerSource.clip == null)
                return;
            IphoneSpeaker.ForceToSpeaker();
            _audioAnalyzerSource.loop = true;
            _outputclip = AudioClip.Create("Player", _audioAnalyzerSource.clip.samples, _audioAnalyzerSource.clip.channels, 44100, false);
            // Disposes any pending start check so only one stays live.
            if (_micTimer != null)
            {
                _micTimer.Dispose();
            }
            _micTimer = Observable.EveryUpdate().Subscribe(l =>
            {
                if (Microphone.GetPosition(null) > 1)
                {
                    _micTimer.Dispose();
                    _audioAnalyzerSource.Play();
                }
            });


        }

        /// <summary>
        /// Listening runs each frame the toggle, room and UI allow. Output stops at _endTime,
        /// restoring listening and clearing _startTime so the next loud frame opens a new fragment.
        /// </summary>
        private void Update()
        {
            if (!EnableFromToggle || !VoiceListeningEnableFromScene || UiController.IsUiBlockingVoiceListener)
                return;

            StartListening();

            if (_audioSourceOutput.time >= _endTime && _talking)
            {
                _controller.Handler[StopTalking] = true;
                _talking = false;
                _listening = true;

                _startTime = 0;
                _audioSourceOutput.Stop();
            }

        }

        /// <summary>
        /// Returns animator parameters to reset-listening and reopens the animation gate; it does
        /// nothing before a controller has been found.
        /// </summary>
        private void ResetAnimation()
        {
            if (_controller == null)
                return;
            VoiceListeningEnableFromAnim = true;
            _controller.Handler[ResetListening] = true;
            _controller.Handler[ListeningTrigger] = false;
            _controller.Handler[StopTalking] = false;
            _controller.Handler[TalkingTrigger] = false;
        }

        /// <summary>
        /// Must be called to hook room changes; _controller, which StartListening and SayWords use,
        /// is assigned only on a room change.
        /// </summary>
        public void Init()
        {
            EnvironmentStateController.ChangeEnviroment += OnChangeEnviroment;
        }

        private void OnChangeEnviroment(EnviromentEnum enviromentEnum)
        {
            ResetVoiceListener();
            _controller = FindObjectOfType<CharacterAnimationController>();
        }

        /// <summary>
        /// Cancels the pending delay and playback and returns to listening with no start point.
        /// </summary>
        public void ResetVoiceListener()
        {
            ResetAnimation();
            DisposeTimer();
            _audioSourceOutput.Stop();
            _talking = false;
            _listening = true;
            _startTime = 0;
        }

        /// <summary>
        /// Voice requires the low-band average times 1000 to lie strictly between 2 and 50, plus
        /// RMS above threshold. For example, average 0.01 gives 10, which passes with RMS 0.02
        /// against 0.016.
        /// </summary>
        private void StartListening()
        {
            if (!_listening || !VoiceListeningEnableFromAnim || GameStateProvider.Fatigue.InBed)
                return;

            float rms = CalcRms();
            float fLow = HumanFreq(200f, 800f)*1000;
            bool threshold = fLow > 2f && fLow < 50f && rms > _rmsThreshold;
            if (threshold)
            {
                _controller.Handler[ResetListening] = false;
                _controller.Handler[ListeningTrigger] = true;
                // A zero _startTime means no fragment is open, so the first loud frame stores the
                // capture time as start.
                if (_startTime.Equals(0))
                {
                    _startTime = _audioAnalyzerSource.time;
                    _record = true;
                }
                // Within the clip's last second, playback starts immediately instead of waiting,
                // before the looping capture wraps.
                if (_record && _audioAnalyzerSource.time >= (_clipLength - 1))
                {
                    _record = false;
                    DisposeTimer();
                    SayWords(_startTime);

                }
                else
                {
                    // Each loud frame replaces the pending delay, so playback follows
                    // _minVoiceTime after the last loud frame.
                    DisposeTimer();
                    _timer = FragmentTimer().DoOnCompleted(() =>
                    {
                        _record = false;
                        SayWords(_startTime);
                    }).Subscribe();
                }
            }
        }

        /// <summary>
        /// Disposing cancels the pending delay before its completion callback runs.
        /// </summary>
        private void DisposeTimer()
        {
            if (_timer != null)
            {
                _timer.Dispose();
            }
        }

        /// <summary>
        /// Emits one Unit after _minVoiceTime seconds and completes; the DoOnCompleted callback in
        /// StartListening fires on that completion.
        /// </summary>
        private IObservable<Unit> FragmentTimer()
        {
            return Observable.ReturnUnit().Delay(TimeSpan.FromSeconds(_minVoiceTime));
        }
            
        /// <summary>
        /// Closes listening, copies the capture clip into _outputclip so positions match, and plays
        /// from time minus _timeDelta. For example, 0.005 clamps to 0 and 3.2 gives 3.19. The
        /// capture time now becomes _endTime for Update.
        /// </summary>
        private void SayWords(float time)
        {
            _listening = false;
            _controller.Handler[ListeningTrigger] = false;

            var clip = _audioAnalyzerSource.clip;

            _endTime = _audioAnalyzerSource.time;
            // Sized by the output clip's sample count, which matches the capture clip it was
            // created from.
            float[] mono = new float[_outputclip.samples];
            clip.GetData(mono, 0);
            _outputclip.SetData(mono, 0);
            _audioSourceOutput.clip = _outputclip;
            var start = time - _timeDelta < 0 ? 0 : time - _timeDelta;
            _audioSourceOutput.time = start;
            _audioSourceOutput.Play();
            _talking = true;
            _controller.Handler[TalkingTrigger] = true; 
        }

        private void OnApplicationQuit()
        {
            Microphone.End(null);
        }

        /// <summary>
        /// Pausing resets the listener; resuming releases the old output clip's data and restarts
        /// the microphone only if the toggle is on.
        /// </summary>
        private void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus)
            {
                ResetVoiceListener();
            }
            else
            {
                if (_outputclip != null)
                {
                    _outputclip.UnloadAudioData();
                }
                if (EnableFromToggle)
                {
                    StartMIcro();
                }
            }
        }

        /// <summary>
        /// Root mean square of the latest 1024 output samples; for example, every sample at ±0.02
        /// gives 0.02.
        /// </summary>
        public float CalcRms()
        {
            _audioAnalyzerSource.GetOutputData(_samples, 0);
            var sum = 0f;
            for (var i = 0; i < SampleCount; i++)
            {
                sum += _samples[i] * _samples[i];
            }
            return Mathf.Sqrt(sum / (SampleCount));
        }


        /// <summary>
        /// Averages bins from floor(f × 1024 × 2 / 48000) at each end, inclusive; 200..800 Hz gives
        /// bins 8..34, averaging 27 bins.
        /// </summary>
        private float HumanFreq(float fLow, float fHigh)
        {
            _audioAnalyzerSource.GetSpectrumData(_spectrum, 0, FFTWindow.BlackmanHarris);
            int mLow = (int)Mathf.Floor(fLow * SampleCount * 2f / Frequency);
            int mHigh = (int)Mathf.Floor(fHigh * SampleCount * 2f / Frequency);
            var sum = 0f;
            for (int m = mLow; m <= mHigh; m++)
            {
                sum += _spectrum[m];
            }
            return sum / (mHigh - mLow + 1);
        }
    }
}
