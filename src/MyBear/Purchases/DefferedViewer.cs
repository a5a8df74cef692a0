/*
 * Shows a deferred offer in its offer window: the price, the buy button and the time left of the
 * offer; the window closes when the offer runs out or is bought.
 */
using System;
using MyBear.Config.Purchases;
using MyBear.Config.Purchases.ViewSettings;
using MyBear.DefferedOffer;
using MyBear.Extension;
using MyBear.Game;
using MyBear.GameState;
using MyBear.Ui;
using MyBear.UI.View;
using MyBear.UI.View.Store;
using UnityDI;

namespace MyBear.Purchases
{
	public class DefferedViewer : DependencyObject, IViewer
	{
		private readonly DefferredViewSettings _settings;
		private readonly Purchase _purchase;
		private readonly string _price;
		/// <summary>
		/// Null while no offer window is open: set by ShowOffer and cleared by the window's Close,
		/// so HideOffer after a close does nothing.
		/// </summary>
		private DefferredView _view;

		[Dependency]
		public UiController UiController { get; set; }

		[Dependency]
		public GameStateProvider GameStateProvider { get; set; }

		/// <summary>
		/// Only stores its arguments; nothing is shown until ShowOffer.
		/// </summary>
		public DefferedViewer(DefferredViewSettings settings, Purchase purchase, string price)
		{
			_settings = settings;
			_purchase = purchase;
			_price = price;
		}

		public Action OnButtonBuyClick { get; set; }
		public Action OnOfferClosedByUser { get; set; }
		/// <summary>
		/// Not called here; PurchaseOfferControllerStandard runs it right after
		/// ShowPurchaseResultSucceeded.
		/// </summary>
		public Action OnSucceeded { get; set; }

		public Purchase Purchase
		{
			get { return _purchase; }
		}

		public void ShowOffer()
		{
			// The offer opens over the current screen: earlier windows stay shown and the UI state
			// is not switched to empty.
			_view = UiController.ShowWindow<DefferredView>(_settings.OfferWindow, new ShowParams { HidePreviousWindows = false, ChangeStateToEmpty = false });
			_view.Price.text = _price;
			// The property is read at click time, so a handler assigned after ShowOffer still
			// runs.
			_view.BuyButton.onClick.AddListener(() => OnButtonBuyClick.SafeInvoke());
			_view.GetComponent<Window>().Close += () =>
			{
				_view = null;
				// PurchaseOfferControllerStandard uses this to stop listening for completed
				// purchases.
				OnOfferClosedByUser.SafeInvoke();
			};

			var offer = GameStateProvider.GameState.CurrentOffer;
			// The countdown starts only when the game state holds a current offer; when it runs
			// out it calls HideOffer.
			if (offer != null)
				DefferredOfferController.InitTimer(_view.Timer, HideOffer, offer);
		}

		public void HideOffer()
		{
			if (_view)
				_view.GetComponent<Window>().Hide();
		}

		public void ShowPurchaseResultSucceeded()
		{
			HideOffer();
		}
	}
}
