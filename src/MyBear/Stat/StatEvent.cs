/*
 * Event name and value for StatSender; Value stays "1" unless the two-argument constructor sets
 * it.
 */
using System;

namespace MyBear.Stat
{
	[Serializable]
	public class StatEvent
	{
		public string EventName;
		public string Value = "1";

		public StatEvent()
		{
			EventName = string.Empty;
		}

		public StatEvent(string name)
		{
			EventName = name;
		}

		public StatEvent(string name, string value)
		{
			EventName = name;
			Value = value;
		}
	}
}
