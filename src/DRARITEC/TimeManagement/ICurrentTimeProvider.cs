/*
 * Gives the current UTC time and an event carrying a long offset change.
 */
using System;

namespace DRARITEC.TimeManagement
{
	public interface ICurrentTimeProvider
	{
		DateTime CurrentTimeUtc
		{
			get;
		}

		event Action<long> OnOffsetChange;
	}
}
