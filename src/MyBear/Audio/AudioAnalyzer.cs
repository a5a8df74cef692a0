/*
 * Measures an AudioSource's output every time Update is called and turns it into a
 * voice-or-silence verdict with running durations. Update takes the RMS of 1024 output samples
 * from channel 0, fills a separate spectrum buffer, and averages the bins covering roughly 200 to
 * 800 Hz. Voice is detected only when that average, scaled by 1000, lies in a fixed window and the
 * RMS also exceeds RmsThreshold. Update has to run once per frame, because both timers grow by
 * Time.deltaTime.
 */
using UnityEngine;

namespace MyBear.Audio
{
    public class AudioAnalyzer
    {
        private readonly AudioSource _audio;

        private const int SampleCount = 1024;
        public const float MinVoiceTime = 0.05f;
        private readonly float[] _samples = new float[SampleCount];
        private readonly float[] _spectrum = new float[SampleCount];
        /// <summary>
        /// Used as the sample rate when HumanFreq maps hertz to spectrum bin indices.
        /// </summary>
        private const int Frequency = 48000;

        public AudioAnalyzer(AudioSource source)
        {
            _audio = source;
            switch (Application.platform)
            {
                case RuntimePlatform.IPhonePlayer:
                    RmsThreshold = 0.14f;
                    break;
                default:
                    RmsThreshold = 0.16f;
                    break;
            }
            MinSilenceTime = 0.6f;
        }

        public float Rms { get; private set; }
        public float RmsThreshold { get; set; }
        public float MinSilenceTime { get; set; }
        public float SilenceTime { get; private set; }
        public float VoiceTime { get; private set; }
        public bool HumanVoiceDetected { get; private set; }

        public float CalcRms()
        {
            _audio.GetOutputData(_samples, 0);
            float sum = 0;
            for (int i = 0; i < SampleCount; ++i)
                sum += _samples[i] * _samples[i];
            // This is the root mean square, so if every sample is 0.5 or -0.5 the result is 0.5.
            return Mathf.Sqrt(sum / SampleCount);
        }

        public void Update()
        {
            Rms = CalcRms();

            _audio.GetSpectrumData(_spectrum, 0, FFTWindow.BlackmanHarris);
            float hFreq = HumanFreq(200.0f, 800.0f) * 1000;

            // Both tests must pass, so a loud sound outside the band or quiet speech inside it
            // counts as silence.
            HumanVoiceDetected = (hFreq > 2) && (hFreq < 50) && Rms > RmsThreshold;
            Debug.Log(hFreq);

            if (HumanVoiceDetected)
            {
                // Each timer resets as soon as the other state is seen, so it measures only the
                // current unbroken stretch.
                SilenceTime = 0;
                VoiceTime += Time.deltaTime;
            }
            else
            {
                SilenceTime += Time.deltaTime;
                VoiceTime = 0;
            }
        }

        private float HumanFreq(float fLow, float fHigh)
        {
            // The bin index is f*1024*2/48000, so 200 Hz gives floor(8.53) = 8 and 800 Hz gives
            // floor(34.13) = 34, and 27 bins are averaged.
            var n1 = (int)Mathf.Floor(fLow * SampleCount * 2 / Frequency);
            var n2 = (int)Mathf.Floor(fHigh * SampleCount * 2 / Frequency);
            float sum = 0;
            for (int i = n1; i <= n2; ++i)
            {
                sum += _spectrum[i];
            }
            return sum / (n2 - n1 + 1);
        }

        public void ResetSilenceTime()
        {
            Debug.Log("Reset silence time");
            SilenceTime = 0;
        }
    }
}
