/*
 * Internal store of purchase state, initialized with a time provider and wrapped products, then
 * told of purchases and consumptions.
 */
using System.Collections.Generic;


namespace DRARITEC.IAP
{
	internal interface IPurchaseStorage
	{
		void Init(ITimeProvider timeProvider, IEnumerable<ProductWrapper> products);
		void SyncPurchaseState();

		void ProductPurchased(ProductWrapper product);
		void ProductConsumed(ProductWrapper product);
	}
}
