/*
 * Converts a soft-currency amount into the hard currency needed to cover it, rounding up, with a
 * result never below 1.
 */
using System;
using MyBear.GameState;
using MyBear.UI;
using UnityEngine;
using UnityDI;

namespace MyBear.Currency
{
	public class CurrencyStock : Game.DependencyObject
	{
		[Dependency]
		public ConfigProviderProxy ConfigProviderProxy { get; set; }

		private int _softForOneHard;

		private int SoftForOneHard
		{
			// Caches the rate from config on first use. If the config value is zero, it is read
			// again on every call.
			get { return _softForOneHard = _softForOneHard == 0 ? ConfigProviderProxy.ConfigProvider.CurencyStockConfig.SoftForOneHard : _softForOneHard; }
		}

		public int GetHardBySoft( int softMoney )
		{
			var softForHard = SoftForOneHard;
			var rest = 0;

			// Rounds up any remainder. For example, 250 soft at 100 per hard gives 2 + 1 = 3, and
			// 0 soft is clamped up to 1.
			if (softMoney % softForHard > 0)
				rest = 1;
			

			return Mathf.Clamp(softMoney/softForHard+rest, 1, Int32.MaxValue);
		}
	}
}
