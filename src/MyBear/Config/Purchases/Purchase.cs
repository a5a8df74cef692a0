/*
 * One in-app product: its store id, the analytics event name, an optional currency bonus granted with
 * it and its store kind. Subclasses say what else the product gives.
 */
using DRARITEC.IAP;
using UnityEngine;

namespace MyBear.Config.Purchases
{
	public class Purchase : ScriptableObject
	{
		public string Id;
		public string EventName;
		public PurchaseBonus Bonus = new PurchaseBonus();
		public ProductType productType;
	}
}
