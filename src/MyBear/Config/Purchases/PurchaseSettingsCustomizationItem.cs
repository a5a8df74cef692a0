/*
 * The beginner pack together with the look of its offer window.
 */
using System;
using MyBear.Config.Purchases.ViewSettings;

namespace MyBear.Config.Purchases
{
	[Serializable]
	public class PurchaseSettingsCustomizationItem
	{
		public StandardViewSettings ViewSettings = new StandardViewSettings();
		public PurchaseCustomizationItem Purchase;
	}
}
