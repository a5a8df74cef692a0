/*
 * Contract for an in-app purchase manager: Init takes a validation app id, a time provider and
 * product infos; products can then be listed, purchased and restored, with init, purchase and
 * restore outcomes and a parental control request reported through events, and the Inited,
 * PurchaseInProgress and RestoreInProgress flags exposing state.
 */
using System;
using System.Collections.Generic;

namespace DRARITEC.IAP
{
	public interface IIAPManager
	{
		event Action InitSucceeded;
		event Action InitFailed;
		event Action<IProduct> PurchaseSucceeded;
		event Action<IProduct> PurchaseFailed;
		event Action<IProduct> PurchaseCanceled;
		event Action RestoreSucceeded;
		event Action RestoreFailed;
		event Action NeedParentalControl;

		bool Inited { get; }
		bool PurchaseInProgress { get; }
		bool RestoreInProgress { get; }

		void Init(string validationAppId, ITimeProvider timeProvider, params ProductInfo[] productInfos);

		IEnumerable<IProduct> GetProducts();

		void LaunchPurchase(IProduct product);

		void RestorePurchases();

		void ContinueTransaction();

		void CancelTransaction();
	}
}
