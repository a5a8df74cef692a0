/*
 * The offer window (a Window with DefferredView) in which a deferred offer is shown.
 */
using System;
using UnityEngine;

namespace MyBear.Config.Purchases.ViewSettings
{
	[Serializable]
	public class DefferredViewSettings
	{
		public GameObject OfferWindow;
	}
}
