// The start: runs the game on the stand-in engine, reading commands (one a line) from a file named on the command line
// or from standard input, and printing what they answer. The saved game lives in ./save (or --data DIR); the microphone
// hears a 16-bit PCM WAV file named by --mic FILE, or silence.
using System;
using System.IO;
using UnityEngine;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var dataPath = Path.GetFullPath("save");
            string script = null;
            for (var i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data") dataPath = Path.GetFullPath(args[++i]);
                else if (args[i] == "--mic") StandInHost.MicrophoneWav = Path.GetFullPath(args[++i]);
                else script = args[i];
            }
            var game = new GameHost(dataPath);
            var input = script != null ? new StreamReader(script) : Console.In;
            string line;
            while (!StandInHost.QuitRequested && (line = input.ReadLine()) != null)
            {
                try
                {
                    Console.Write(game.Run(line));
                }
                catch (Exception e)
                {
                    Console.WriteLine("! " + (e.InnerException ?? e).Message);
                }
            }
            if (!StandInHost.QuitRequested) StandInHost.Quit();
            return 0;
        }
    }
}
