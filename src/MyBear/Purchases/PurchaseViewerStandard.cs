/*
 * Shows a standard offer (the beginner pack) in its offer window: the price and the buy button; after
 * a successful purchase the buy button gives way to the accept button, which closes the window and
 * runs OnButtonAcceptClick.
 */
using System;
using MyBear.Config.Purchases;
using MyBear.Config.Purchases.ViewSettings;
using MyBear.Extension;
using MyBear.Game;
using MyBear.Ui;
using MyBear.UI.View;
using MyBear.UI.View.Store;
using UnityDI;

namespace MyBear.Purchases
{
	public class PurchaseViewerStandard : DependencyObject, IViewer
	{
		private readonly StandardViewSettings _settings;
		/// <summary>
		/// Handed out through the Purchase property, whose Id the controller passes to the in-app
		/// purchase.
		/// </summary>
		private readonly PurchaseCustomizationItem _purchase;
		private readonly string _price;
		private OfferViewStandard _view;

		[Dependency]
		public UiController UiController { get; set; }

		public PurchaseViewerStandard(StandardViewSettings viewSettings, PurchaseCustomizationItem purchase, string price)
		{
			_settings = viewSettings;
			_purchase = purchase;
			_price = price;
		}

		public Action OnButtonBuyClick { get; set; }
		public Action OnOfferClosedByUser { get; set; }
		public Action OnSucceeded { get; set; }
		/// <summary>
		/// PurchaseOfferControllerStandard sets only the first three callbacks; this one must be
		/// set by whoever creates the viewer.
		/// </summary>
		public Action OnButtonAcceptClick { get; set; }

		public Purchase Purchase
		{
			get { return _purchase; }
		}

		public void ShowOffer()
		{
			// Opened over the current screen, keeping earlier windows and the UI state as they
			// are.
			_view = UiController.ShowWindow<OfferViewStandard>(_settings.OfferWindow, new ShowParams { HidePreviousWindows = false, ChangeStateToEmpty = false });
			_view.TextPrice.Localize(_price);
			// The accept button stays hidden until ShowPurchaseResultSucceeded reveals it.
			_view.ButtonAccept.gameObject.SetActive(false);
			_view.ButtonBuy.onClick.AddListener(() => OnButtonBuyClick.SafeInvoke());
			_view.ButtonAccept.onClick.AddListener(() =>
			{
				// The window is hidden before the callback runs.
				HideOffer();
				OnButtonAcceptClick.SafeInvoke();
			});
			_view.GetComponent<Window>().Close += () =>
			{
				// Cleared first, so a success reported after the close no longer touches the view.
				_view = null;
				OnOfferClosedByUser.SafeInvoke();
			};
		}

		public void HideOffer()
		{
			if (_view)
				_view.GetComponent<Window>().Hide();
		}

		public void ShowPurchaseResultSucceeded()
		{
			// A purchase that completes after the window was closed changes nothing here.
			if (!_view)
				return;
			// Swapping the buttons means this window cannot launch the purchase a second time.
			_view.ButtonBuy.gameObject.SetActive(false);
			_view.ButtonAccept.gameObject.SetActive(true);
		}
	}
}
