// Stand-in for UnityEngine.AudioClip (Unity engine): sample data in memory, interleaved by channel.
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        internal float[] data = new float[0];
        internal Microphone.Recording recording;

        private AudioClip() { }

        public int samples { get; private set; }

        public int channels { get; private set; } = 1;

        public int frequency { get; private set; } = 44100;

        public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

        // The samples, first brought up to date when a microphone records into the clip.
        internal float[] Data
        {
            get
            {
                recording?.Advance();
                return data;
            }
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, data = new float[lengthSamples * channels] };
        }

        // Reading and writing past the end wrap around to the start, as Unity does.
        public bool GetData(float[] data, int offsetSamples)
        {
            var source = Data;
            if (source.Length == 0) return false;
            for (int i = 0; i < data.Length; i++) data[i] = source[(offsetSamples * channels + i) % source.Length];
            return true;
        }

        public bool SetData(float[] data, int offsetSamples)
        {
            var target = Data;
            if (target.Length == 0) return false;
            for (int i = 0; i < data.Length; i++) target[(offsetSamples * channels + i) % target.Length] = data[i];
            return true;
        }

        public bool UnloadAudioData()
        {
            Array.Clear(data, 0, data.Length);
            return true;
        }
    }
}
