/*
 * Logs game events to Flurry through its MonoSingleton instance under the enum name; both
 * single-argument methods make the identical call.
 */
using System.Collections.Generic;
using Analytics;

namespace MyBear.Stat
{
	public class FlyrySender : IStatSender
	{
		public void SendEvent(GameEvents eventname)
		{
			MonoSingleton<Flurry>.Instance.LogEvent(eventname.ToString());
		}

		public void SendEvent(GameEvents eventname, Dictionary<string, string> dictionary)
		{
			MonoSingleton<Flurry>.Instance.LogEvent(eventname.ToString(), dictionary);
		}

		public void SendSimpleEvent(GameEvents eventName)
		{
			MonoSingleton<Flurry>.Instance.LogEvent(eventName.ToString());
		}
	}
}
