/*
 * Sends a GameEvents event with string parameters, or a simple one without parameters.
 */
using System.Collections.Generic;

namespace MyBear.Stat
{
	public interface IStatSender
	{
		void SendEvent(GameEvents eventname, Dictionary<string, string> dictionary);
	
		void SendSimpleEvent(GameEvents eventName);
	}
}
