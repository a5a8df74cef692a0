// Stand-in for the AppMetrica analytics SDK: events are recorded for the host (StandInHost.AnalyticsEvents) and printed.
using System.Collections.Generic;
using UnityEngine;

public class AppMetrica
{
    public static readonly AppMetrica Instance = new AppMetrica();

    public void ReportEvent(string message) { ReportEvent(message, null); }

    public void ReportEvent(string message, Dictionary<string, object> parameters) { StandInHost.RecordEvent("AppMetrica", message, parameters); }
}
