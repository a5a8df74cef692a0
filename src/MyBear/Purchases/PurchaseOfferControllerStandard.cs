/*
 * Runs an offer shown by an IViewer: its buy button shows the system fader and launches the in-app
 * purchase of the viewer's product; when PurchasesSucceedController reports that product bought, the
 * viewer shows success and its OnSucceeded runs. Closing the offer ends the watch.
 */
using MyBear.Extension;
using MyBear.Game;
using MyBear.Inap;
using MyBear.Ui;
using UnityDI;

namespace MyBear.Purchases
{
	public class PurchaseOfferControllerStandard : DependencyObject
	{
		private IViewer _viewer;

		[Dependency]
		public InappController InappController { get; set; }

		[Dependency]
		public UiController UiController { get; set; }

		[Dependency]
		public PurchasesSucceedController PurchasesSucceedController { get; set; }

		public void ShowOffer(IViewer viewer)
		{
			_viewer = viewer;
			viewer.OnButtonBuyClick = () =>
			{
				UiController.ShowSystemFader();
				InappController.LaunchBuy(viewer.Purchase.Id);
			};
			viewer.OnOfferClosedByUser = () => OnOfferClosed(viewer);

			PurchasesSucceedController.PurchaseProcessCompleted -= OnPurchaseProcessCompleted;
			PurchasesSucceedController.PurchaseProcessCompleted += OnPurchaseProcessCompleted;
			viewer.ShowOffer();
		}

		private void OnPurchaseProcessCompleted(string purchaseId)
		{
			if (_viewer == null || _viewer.Purchase.Id != purchaseId)
				return;
			var viewer = _viewer;
			viewer.ShowPurchaseResultSucceeded();
			viewer.OnSucceeded.SafeInvoke();
		}

		private void OnOfferClosed(IViewer viewer)
		{
			if (_viewer != viewer)
				return;
			_viewer = null;
			PurchasesSucceedController.PurchaseProcessCompleted -= OnPurchaseProcessCompleted;
		}
	}
}
