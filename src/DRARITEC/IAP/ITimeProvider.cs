/*
 * Supplies a UTC DateTime; passed to IIAPManager.Init and IPurchaseStorage.Init.
 */
using System;

namespace DRARITEC.IAP
{
	public interface ITimeProvider
	{
		DateTime GetUtcNow();
	}
}
