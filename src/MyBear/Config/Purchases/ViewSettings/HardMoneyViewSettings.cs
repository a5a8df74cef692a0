/*
 * Pictures of a hard currency pack shown in its OfferView (and in the purchase confirmation), and the
 * effect placed under the offer's FxRoot.
 */
using System;
using UnityEngine;

namespace MyBear.Config.Purchases.ViewSettings
{
	[Serializable]
	public class HardMoneyViewSettings
	{
		public Sprite ImageFront;
		public Sprite ImageBack;
		public Sprite ImageTint;
		public GameObject Fx;
	}
}
