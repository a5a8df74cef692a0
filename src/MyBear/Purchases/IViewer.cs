/*
 * Contract for a purchase offer view: show and hide the offer, show a success result, expose its
 * Purchase, and hold buy, close and success callbacks.
 */
using System;
using MyBear.Config.Purchases;
using DRARITEC.IAP;
using UnityEngine;

namespace MyBear.Purchases
{
	public interface IViewer
	{
		void ShowOffer();

		Action OnButtonBuyClick { get; set; }

		Action OnOfferClosedByUser { get; set; }

		Purchase Purchase { get; }

		void HideOffer();

		void ShowPurchaseResultSucceeded();

		Action OnSucceeded { get; set; }
	}
}
