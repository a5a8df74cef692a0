// Stand-in only: the host's part of the stand-in devices (microphone input, Android calls). Game code never calls it.
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class StandInHost
    {
        // A 16-bit PCM WAV file the one microphone records from; with none it hears silence.
        public static string MicrophoneWav { get; set; }

        // The calls the game made into Android Java objects, in order ("Class.method(args)").
        public static readonly List<string> AndroidCalls = new List<string>();
    }
}
