/*
 * Ad network contract: init, try to show an ad, check availability, with shown and closed events.
 */
using System;

namespace QuaroLor
{
	public interface IExternalAdvertisingNetwork
	{
		event Action Shown;
		event Action Closed;

		void Init();
		
		bool TryToShowAd();

		bool CanShowAnything();
	}
}
