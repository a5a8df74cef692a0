/*
 * A serializable time-of-day entry, matched by Name or Daytime, whose DayColor and
 * DayColorMultiply drive the global shader tint.
 */
using UnityEngine;

[System.Serializable]
public class TimeOfDayColorParameters
{
    public enum DaytimeType
    {
        day,
        night,
    }

    public string Name;

    public DaytimeType Daytime;

    public bool Addictive;

    public Color DayColor;
    public bool DayColorMultiply;
}
