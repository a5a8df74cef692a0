// Stand-in for the Flurry analytics SDK (namespace Analytics): events are recorded for the host
// (StandInHost.AnalyticsEvents) and printed. MonoSingleton<T> makes one kept object on first use.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Analytics
{
    public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
    {
        private static T _instance;

        static MonoSingleton() { StandInHost.ResetHooks += () => _instance = null; }

        public static T Instance
        {
            get
            {
                if (_instance) return _instance;
                var go = new GameObject(typeof(T).Name);
                DontDestroyOnLoad(go);
                return _instance = go.AddComponent<T>();
            }
        }
    }

    public class Flurry : MonoSingleton<Flurry>
    {
        public void LogEvent(string eventName) { LogEvent(eventName, null); }

        public void LogEvent(string eventName, Dictionary<string, string> parameters)
        {
            StandInHost.RecordEvent("Flurry", eventName, parameters?.ToDictionary(p => p.Key, p => (object)p.Value));
        }
    }
}
