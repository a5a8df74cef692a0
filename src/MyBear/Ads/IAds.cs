/*
 * Base ad contract whose success and failure events pass the ad itself.
 */
using System;

namespace MyBear.Ads
{
	public interface IAds
	{
		event Action<IAds> Succed;
		event Action<IAds> Failed;
	}
}
