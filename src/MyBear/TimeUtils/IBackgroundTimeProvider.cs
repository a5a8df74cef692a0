/*
 * Returns a long time value from a current and an earlier DateTime.
 */
using System;

namespace MyBear.TimeUtils
{
	public interface IBackgroundTimeProvider
	{
		long GetTime(DateTime timeNow, DateTime timeWas);
	}
}
