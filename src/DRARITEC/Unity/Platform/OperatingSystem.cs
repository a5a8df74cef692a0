/*
 * Three platform values, iOS, Android and Unknown, valued 0 to 2.
 */
using System;

namespace DRARITEC.Unity.Platform
{
	public enum OperatingSystem
	{
		iOS,
		Android,
		Unknown
	}
}
