/*
 * The offer window (a Window with OfferViewStandard) in which a standard offer is shown.
 */
using System;
using UnityEngine;

namespace MyBear.Config.Purchases.ViewSettings
{
	[Serializable]
	public class StandardViewSettings
	{
		public GameObject OfferWindow;
	}
}
