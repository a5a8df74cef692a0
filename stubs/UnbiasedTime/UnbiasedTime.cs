// Stand-in for the UnbiasedTime plugin (a cheat-proof device clock), made deterministic: the UTC instant the player
// started plus the game time since then plus what the host moved the clock forward. Like a
// device's clock it never runs back between two players on one data folder: its reading is kept there on pause and
// quit, and a player starts from the later of that reading and the real time.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public class UnbiasedTime
{
    public static readonly UnbiasedTime Instance = new UnbiasedTime();
    internal static DateTime start = DateTime.UtcNow - TimeSpan.FromSeconds(Time.unscaledTime);
    internal static TimeSpan offset;

    static UnbiasedTime()
    {
        StandInHost.ResetHooks += () =>
        {
            start = DateTime.UtcNow;
            offset = TimeSpan.Zero;
        };
    }

    public DateTime Now() { return start + TimeSpan.FromSeconds(Time.unscaledTime) + offset; }

    private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "UnbiasedTime.txt"); } }

    internal static void Keep()
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(FilePath, Instance.Now().ToString("o", CultureInfo.InvariantCulture));
    }

    internal static void Restore()
    {
        if (!File.Exists(FilePath)) return;
        var kept = DateTime.Parse(File.ReadAllText(FilePath), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
        var now = Instance.Now();
        if (kept > now) start += kept - now;
    }
}
