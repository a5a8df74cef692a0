/*
 * Reports game events to AppMetrica under the enum name, copying the string parameters into an
 * object-valued dictionary for the parameterized call.
 */
using System.Collections.Generic;
using System.Linq;

namespace MyBear.Stat
{
	public class AppMetricaSender : IStatSender
	{
		public void SendEvent(GameEvents gameEvent, Dictionary<string, string> dictionary)
		{
			var parameters = dictionary.ToDictionary(k => k.Key, v => (object)v.Value);
			AppMetrica.Instance.ReportEvent(gameEvent.ToString(), parameters);
		}

		public void SendSimpleEvent(GameEvents eventName)
		{
			AppMetrica.Instance.ReportEvent(eventName.ToString());
		}
	}
}
