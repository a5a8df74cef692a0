/*
 * An album page of collectible images; filling it pays RewardMoney in Currency.
 */
using System;
using System.Collections.Generic;
using MyBear.Store;

namespace MyBear.Config.Album
{
	[Serializable]
	public class Page
	{
		public List<CollectibleImage> Images;
		public Currencies Currency;
		public int RewardMoney;
	}
}
