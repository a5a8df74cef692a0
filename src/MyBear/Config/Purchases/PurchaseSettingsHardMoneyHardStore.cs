/*
 * A hard currency pack of the hard store together with the look of its offer.
 */
using System;
using MyBear.Config.Purchases.ViewSettings;

namespace MyBear.Config.Purchases
{
	[Serializable]
	public class PurchaseSettingsHardMoneyHardStore
	{
		public HardMoneyViewSettings ViewSettings = new HardMoneyViewSettings();
		public PurchaseHardMoney Purchase;
	}
}
