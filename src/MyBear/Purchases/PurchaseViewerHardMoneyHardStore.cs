/*
 * Shows one hard currency pack in an OfferView: price, amount, pictures, effect and the first-purchase
 * multiplier badge while the pack has never been bought. SetFirstPurchase notes, just before buying,
 * whether this buy is the pack's first; on success the badge is refreshed and the confirmation window
 * shows the amount the buy gave.
 */
using MyBear.Config.Purchases;
using MyBear.Config.Purchases.ViewSettings;
using MyBear.Game;
using MyBear.Ui;
using MyBear.UI;
using MyBear.UI.View.Store;
using UnityDI;
using UnityEngine;

namespace MyBear.Purchases
{
	public class PurchaseViewerHardMoneyHardStore : DependencyObject, ISuccedResultShower
	{
		public readonly PurchaseHardMoney purchase;

		private readonly HardMoneyViewSettings _settings;
		private readonly string _price;
		private OfferView _view;
		private bool _firstPurchase;

		[Dependency]
		public UiController UiController { get; set; }

		[Dependency]
		public PrefabProviderProxy PrefabProviderProxy { get; set; }

		public PurchaseViewerHardMoneyHardStore(HardMoneyViewSettings viewSettings, PurchaseHardMoney purchase, OfferView view, string price)
		{
			_settings = viewSettings;
			this.purchase = purchase;
			_price = price;
			SetOfferView(view);
		}

		public void SetFirstPurchase()
		{
			_firstPurchase = !PlayerPrefs.HasKey(purchase.Id);
		}

		public void SetOfferView(OfferView view)
		{
			_view = view;
			_view.Price.text = _price;
			_view.Count.text = purchase.Money.ToString();
			_view.ImageFront.sprite = _settings.ImageFront;
			_view.ImageBack.sprite = _settings.ImageBack;
			_view.ImageTint.sprite = _settings.ImageTint;
			if (_settings.Fx != null)
				Object.Instantiate(_settings.Fx, _view.FxRoot, false);
			ShowFirstBuy();
		}

		public void ShowPurchaseResultSucceeded()
		{
			if (_view)
				ShowFirstBuy();

			var confirm = UiController.ShowWindow(PrefabProviderProxy.PrefabProvider.HardMoneyInappConfirmView,
				new ShowParams { HidePreviousWindows = false, ChangeStateToEmpty = false });
			confirm.InapImage.sprite = _settings.ImageFront;
			confirm.CurrencyCount.text = (purchase.Money * (_firstPurchase ? purchase.FirstPurchaseMultiplier : 1)).ToString();
		}

		private void ShowFirstBuy()
		{
			if (_view.FirstByView == null)
				return;
			var first = !PlayerPrefs.HasKey(purchase.Id) && purchase.FirstPurchaseMultiplier > 1;
			_view.FirstByView.gameObject.SetActive(first);
			_view.FirstByView.CountText.text = "x" + purchase.FirstPurchaseMultiplier;
		}
	}
}
