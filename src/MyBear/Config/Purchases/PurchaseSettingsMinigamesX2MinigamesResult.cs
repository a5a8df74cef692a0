/*
 * The minigame soft x2 product offered on the minigame result window.
 */
using System;

namespace MyBear.Config.Purchases
{
	[Serializable]
	public class PurchaseSettingsMinigamesX2MinigamesResult
	{
		public PurchaseMinigamesSoftMultiplier Purchase;
	}
}
