/*
 * Formats a duration in seconds as localized text: hours and minutes, minutes alone, or the raw
 * seconds value under a minute.
 */
using UnityUi.Localization;
using UnityEngine;

namespace MyBear.TimeUtils
{
    public static class TimeFormater
    {

        private const string LocKeySec= "TX0119_UPG_SEC";

        private const string LocKeyMin = "TX0118_UPG_MIN";

        private const string LocKeyHour = "TX0333_UPG_HOUR";
        public static string GetPerfectTimeString(float seconds)
        {
            int min = (int)seconds / 60;
            // min / 60 is integer division, so the ceiling changes nothing: 3700 seconds gives min
            // 61, hour 1, then min 1, shown as hour text followed by minute text.
            int hour = Mathf.CeilToInt(min / 60);
            min -= hour * 60;

            if (hour == 0 && min !=0)
                return min + Localization.Get(LocKeyMin);
            if(hour == 0)
                return seconds + Localization.Get(LocKeySec);

            if(min!=0)
                return hour + Localization.Get(LocKeyHour) + min + Localization.Get(LocKeyMin);
            else
                return hour + Localization.Get(LocKeyHour);
            
        }
    }
}
