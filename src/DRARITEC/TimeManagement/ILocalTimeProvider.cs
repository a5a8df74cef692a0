/*
 * Returns a local DateTime from a single GetLocalTime method.
 */
using System;

namespace DRARITEC.TimeManagement
{
	public interface ILocalTimeProvider
	{
		DateTime GetLocalTime();
	}
}
