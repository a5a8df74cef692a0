// Stand-in for UnityEngine.AudioSource (Unity engine): no sound output; the clip "plays" over game time, and the output
// and spectrum data are the clip's samples at the play position (through the object's OnAudioFilterRead scripts).
using System;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Only two of Unity's windows, at Unity's numeric values; Unity also has Triangle, Hamming,
    /// Hanning and Blackman. GetSpectrumData here treats any value other than BlackmanHarris as
    /// Rectangular.
    /// </summary>
    public enum FFTWindow { Rectangular = 0, BlackmanHarris = 5 }

    public sealed class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_audioClip;
        [SerializeField] private bool m_PlayOnAwake = true;
        [SerializeField] private float m_Volume = 1f;
        [SerializeField] private float m_Pitch = 1f;
        [SerializeField] private bool Loop;
        [SerializeField] private bool Mute;
        private bool _playing;
        private float _position, _anchor;

        public AudioClip clip
        {
            get { return m_audioClip; }
            set
            {
                if (m_audioClip != value) Stop();
                m_audioClip = value;
            }
        }

        public float time
        {
            get { Advance(); return _position; }
            set { Advance(); _position = Mathf.Max(0f, value); }
        }

        public float pitch { get { return m_Pitch; } set { Advance(); m_Pitch = value; } }

        public bool loop { get { return Loop; } set { Advance(); Loop = value; } }

        public bool mute { get { return Mute; } set { Mute = value; } }

        public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }

        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }

        public bool isPlaying { get { Advance(); return _playing; } }

        // Plays from the current time (0 after Stop or the clip's end).
        public void Play()
        {
            if (Object.IsNull(m_audioClip)) return;
            Advance();
            _playing = true;
            _anchor = Time.unscaledTime;
        }

        public void Stop()
        {
            _playing = false;
            _position = 0f;
        }

        internal override void Receive(Message message, object argument)
        {
            if (message == Message.OnEnable && m_PlayOnAwake) Play();
            else if (message == Message.OnDisable) Stop();
        }

        // Moves the play position on by the game time since the last look; without loop the clip stops at its end.
        private void Advance()
        {
            if (!_playing) return;
            _position += (Time.unscaledTime - _anchor) * m_Pitch;
            _anchor = Time.unscaledTime;
            var length = Object.IsNull(m_audioClip) ? 0f : m_audioClip.length;
            if (_position < length) return;
            if (Loop && length > 0f) _position %= length;
            else Stop();
        }

        public void GetOutputData(float[] samples, int channel)
        {
            Array.Copy(Output(samples.Length, channel), samples, samples.Length);
        }

        public void GetSpectrumData(float[] samples, int channel, FFTWindow window)
        {
            int n = samples.Length, size = 2 * n;
            if (n < 64 || n > 8192 || (n & (n - 1)) != 0)
            {
                Debug.LogError("GetSpectrumData: the array length must be a power of two from 64 to 8192");
                return;
            }
            var x = Output(size, channel);
            var re = new double[size];
            var im = new double[size];
            for (int i = 0; i < size; i++)
            {
                double a = 2 * Math.PI * i / (size - 1);
                re[i] = x[i] * (window == FFTWindow.BlackmanHarris ? 0.35875 - 0.48829 * Math.Cos(a) + 0.14128 * Math.Cos(2 * a) - 0.01168 * Math.Cos(3 * a) : 1.0);
            }
            Fft(re, im);
            for (int k = 0; k < n; k++) samples[k] = (float)(Math.Sqrt(re[k] * re[k] + im[k] * im[k]) / size);
        }

        // The last count samples of one channel that played up to the play position, scaled by volume (silence when stopped).
        private float[] Output(int count, int channel)
        {
            var result = new float[count];
            Advance();
            if (!_playing) return result;
            var data = m_audioClip.Data;
            int channels = m_audioClip.channels, frames = m_audioClip.samples;
            var buffer = new float[count * channels];
            double end = (double)_position * m_audioClip.frequency;
            for (int i = 0; i < count; i++)
            {
                var frame = (long)Math.Floor(end - (count - i) * m_Pitch);
                if (Loop) frame = (frame % frames + frames) % frames;
                if (frame < 0 || frame >= frames) continue;
                for (int c = 0; c < channels; c++) buffer[i * channels + c] = data[frame * channels + c] * m_Volume;
            }
            foreach (var script in GetComponents<MonoBehaviour>())
            {
                // In Unity the audio thread calls OnAudioFilterRead on each mixed buffer as it
                // plays. Here the filters run only when output or spectrum data is requested, on
                // the caller's thread, over the samples being read. Each call filters afresh, so a
                // filter that keeps state sees the same stretch of samples again when it is read
                // twice.
                var filter = script.isActiveAndEnabled ? script.GetType().GetMethod("OnAudioFilterRead",
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(float[]), typeof(int) }, null) : null;
                filter?.Invoke(script, new object[] { buffer, channels });
            }
            channel = Math.Min(Math.Max(channel, 0), channels - 1);
            for (int i = 0; i < count; i++) result[i] = buffer[i * channels + channel];
            return result;
        }

        // In-place radix-2 FFT; the length is a power of two.
        private static void Fft(double[] re, double[] im)
        {
            int n = re.Length;
            for (int i = 1, j = 0; i < n; i++)
            {
                int bit = n >> 1;
                for (; (j & bit) != 0; bit >>= 1) j ^= bit;
                j ^= bit;
                if (i >= j) continue;
                double t = re[i]; re[i] = re[j]; re[j] = t;
                t = im[i]; im[i] = im[j]; im[j] = t;
            }
            for (int len = 2; len <= n; len <<= 1)
            {
                double step = -2 * Math.PI / len;
                for (int i = 0; i < n; i += len)
                    for (int k = 0; k < len / 2; k++)
                    {
                        double wr = Math.Cos(step * k), wi = Math.Sin(step * k);
                        int p = i + k, q = p + len / 2;
                        double tr = re[q] * wr - im[q] * wi, ti = re[q] * wi + im[q] * wr;
                        re[q] = re[p] - tr;
                        im[q] = im[p] - ti;
                        re[p] += tr;
                        im[p] += ti;
                    }
            }
        }
    }
}
