// Stand-in for the UnbiasedTime plugin (a cheat-proof device clock), made deterministic: the UTC instant the player
// started (the host may set it) plus the game time since then plus what the host moved the clock forward.
using System;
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
}
