// Stand-in for UnityEngine.Microphone (Unity engine): one device that records the WAV file the host names
// (StandInHost.MicrophoneWav; silence without one, and after the file's end) into the clip as game time passes.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Microphone
    {
        private const string Device = "Stand-in microphone";
        // The device hands over its first buffer at once, so GetPosition is above zero right after Start.
        private const int FirstBuffer = 1024;
        internal static Recording current;

        /// <summary>
        /// Unity lists the recording devices actually attached and gives an empty array when there
        /// are none; this stub always reports its one fixed device name, so the list is never
        /// empty.
        /// </summary>
        public static string[] devices { get { return new[] { Device }; } }

        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            if (!Known(deviceName)) return null;
            if (lengthSec <= 0 || frequency <= 0)
            {
                Debug.LogError("Microphone.Start: length and frequency must be greater than zero");
                return null;
            }
            End(deviceName);
            var clip = AudioClip.Create("Microphone", lengthSec * frequency, 1, frequency, false);
            current = new Recording(clip, loop, ReadWav(StandInHost.MicrophoneWav, frequency));
            return clip;
        }

        public static int GetPosition(string deviceName)
        {
            if (!Known(deviceName) || current == null) return 0;
            current.Advance();
            return current.Position;
        }

        public static void End(string deviceName)
        {
            if (!Known(deviceName) || current == null) return;
            current.Advance();
            current.clip.recording = null;
            current = null;
        }

        // 0 and 0: any frequency, as Unity reports it.
        public static void GetDeviceCaps(string deviceName, out int minFreq, out int maxFreq)
        {
            minFreq = maxFreq = 0;
        }

        private static bool Known(string deviceName)
        {
            if (string.IsNullOrEmpty(deviceName) || deviceName == Device) return true;
            Debug.LogError("Microphone: no device named '" + deviceName + "'");
            return false;
        }

        internal sealed class Recording
        {
            internal readonly AudioClip clip;
            private readonly bool _loop;
            private readonly float[] _input;
            private readonly float _start = Time.unscaledTime;
            private long _written;

            internal Recording(AudioClip clip, bool loop, float[] input)
            {
                this.clip = clip;
                _loop = loop;
                _input = input;
                clip.recording = this;
            }

            internal int Position { get { return (int)(_written % clip.samples); } }

            // Writes the input up to the present into the clip, wrapping when looping and stopping at its end otherwise.
            internal void Advance()
            {
                var due = FirstBuffer + (long)((Time.unscaledTime - _start) * clip.frequency);
                if (!_loop) due = Math.Min(due, clip.samples);
                for (; _written < due; _written++) clip.data[_written % clip.samples] = _written < _input.Length ? _input[_written] : 0f;
            }
        }

        // Reads a 16-bit PCM WAV file as mono samples, resampled linearly to the given frequency.
        private static float[] ReadWav(string path, int frequency)
        {
            if (string.IsNullOrEmpty(path)) return new float[0];
            var b = File.Exists(path) ? File.ReadAllBytes(path) : new byte[0];
            int channels = 1, rate = 0, bits = 0;
            for (int pos = 12; pos + 8 <= b.Length && Encoding.ASCII.GetString(b, 0, 4) == "RIFF";)
            {
                var id = Encoding.ASCII.GetString(b, pos, 4);
                int size = (int)Math.Min(BitConverter.ToUInt32(b, pos + 4), (uint)(b.Length - pos - 8));
                pos += 8;
                if (id == "fmt ")
                {
                    channels = BitConverter.ToInt16(b, pos + 2);
                    rate = BitConverter.ToInt32(b, pos + 4);
                    bits = BitConverter.ToInt16(b, pos + 14);
                }
                else if (id == "data" && bits == 16 && rate > 0 && channels > 0)
                {
                    var frames = size / (2 * channels);
                    var mono = new float[frames];
                    for (int f = 0; f < frames; f++)
                    {
                        float sum = 0;
                        for (int c = 0; c < channels; c++) sum += BitConverter.ToInt16(b, pos + (f * channels + c) * 2) / 32768f;
                        mono[f] = sum / channels;
                    }
                    var result = new float[(long)frames * frequency / rate];
                    for (int i = 0; i < result.Length; i++)
                    {
                        double x = (double)i * rate / frequency;
                        int k = (int)x;
                        result[i] = k + 1 < frames ? (float)(mono[k] + (mono[k + 1] - mono[k]) * (x - k)) : mono[k];
                    }
                    return result;
                }
                pos += size + (size & 1);
            }
            Debug.LogError("Microphone: cannot read '" + path + "' as a 16-bit PCM WAV file");
            return new float[0];
        }
    }
}
