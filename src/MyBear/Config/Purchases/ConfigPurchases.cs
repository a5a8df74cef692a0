/*
 * Every in-app product the game sells.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MyBear.Config.Purchases
{
	public class ConfigPurchases : ScriptableObject
	{
		public List<Purchase> Purchases = new List<Purchase>();
	}
}
