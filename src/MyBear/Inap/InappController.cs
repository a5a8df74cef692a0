/*
 * The game's side of in-app billing. It starts IAPManager with the products of ConfigPurchases (on
 * first use, so IsPurchased already answers from another object's Awake) and turns its answers into
 * PurchaseProcessCompleted(result, id) and the restore events, hiding the system fader on every
 * result. When the billing asks for the parental gate it shows the parental window: a confirmed gate
 * goes on with the transaction, a window left unconfirmed cancels it and raises ParentalFailed. It
 * grants nothing itself: PurchasesSucceedController does that on success.
 */
using System;
using System.Linq;
using DRARITEC.IAP;
using DRARITEC.TimeManagement;
using MyBear.Extension;
using MyBear.Ui;
using MyBear.UI;
using UniRx;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace MyBear.Inap
{
	public class InappController : SceneObject, ITimeProvider
	{
		private IIAPManager _manager;

		[Dependency]
		public ConfigProviderProxy ConfigProviderProxy { get; set; }

		[Dependency]
		public UiController UiController { get; set; }

		[Dependency]
		public CurrentTimeProvider CurrentTimeProvider { get; set; }

		public event Action<PurchaseResult, string> PurchaseProcessCompleted;
		public event Action ParentalFailed;
		public event Action RestoreSuceeded;
		public event Action RestoreFailed;

		public override void Awake()
		{
			Init();
		}

		private IIAPManager Manager
		{
			get
			{
				Init();
				return _manager;
			}
		}

		private void Init()
		{
			if (_manager != null)
				return;
			base.Awake();
			_manager = IAPManager.Instance;
			_manager.PurchaseSucceeded += OnPurchaseSucceeded;
			_manager.PurchaseFailed += OnPurchaseFailed;
			_manager.PurchaseCanceled += OnPurchaseCanceled;
			_manager.RestoreSucceeded += OnRestoreSucceeded;
			_manager.RestoreFailed += OnRestoreFailed;
			_manager.NeedParentalControl += OnNeedParentalControl;
			_manager.Init(Application.bundleIdentifier, this,
				ConfigProviderProxy.ConfigProvider.ConfigPurchases.Purchases.Select(p => new ProductInfo(p.Id, p.productType)).ToArray());
		}

		public bool IsPurchased(string id)
		{
			var product = GetProduct(id);
			return product != null && product.IsPurchased;
		}

		public string GetPriceById(string id)
		{
			var product = GetProduct(id);
			return product != null ? product.LocalizedPrice : string.Empty;
		}

		public void LaunchBuy(string id)
		{
			var product = GetProduct(id);
			if (product == null)
			{
				Debug.LogError("[InappController] No store product with id " + id);
				Complete(PurchaseResult.Failed, id);
				return;
			}
			Manager.LaunchPurchase(product);
		}

		public bool CanRestore()
		{
			return Manager.Inited && !Manager.RestoreInProgress && !Manager.PurchaseInProgress;
		}

		public void Restore()
		{
			Manager.RestorePurchases();
		}

		public DateTime GetUtcNow()
		{
			return CurrentTimeProvider.CurrentTimeUtc;
		}

		private IProduct GetProduct(string id)
		{
			return Manager.GetProducts().FirstOrDefault(p => p.Id == id);
		}

		private void OnPurchaseSucceeded(IProduct product)
		{
			Complete(PurchaseResult.Succeeded, product.Id);
		}

		private void OnPurchaseFailed(IProduct product)
		{
			Complete(PurchaseResult.Failed, product.Id);
		}

		private void OnPurchaseCanceled(IProduct product)
		{
			Complete(PurchaseResult.Canceled, product.Id);
		}

		private void Complete(PurchaseResult result, string id)
		{
			UiController.HideSystemFader();
			PurchaseProcessCompleted.SafeInvoke(result, id);
		}

		private void OnRestoreSucceeded()
		{
			UiController.HideSystemFader();
			RestoreSuceeded.SafeInvoke();
		}

		private void OnRestoreFailed()
		{
			UiController.HideSystemFader();
			RestoreFailed.SafeInvoke();
		}

		private void OnNeedParentalControl()
		{
			var confirmed = false;
			var window = UiController.ShowParentWindow();
			window.SetSucceedAction(() =>
			{
				confirmed = true;
				Manager.ContinueTransaction();
			});

			// The parental window tells only of success, so the gate counts as failed once the window is gone
			// unconfirmed.
			IDisposable watch = null;
			watch = Observable.EveryUpdate().Subscribe(l =>
			{
				if (window)
					return;
				watch.Dispose();
				if (confirmed)
					return;
				Manager.CancelTransaction();
				ParentalFailed.SafeInvoke();
			});
		}

		private void OnDestroy()
		{
			if (_manager == null)
				return;
			_manager.PurchaseSucceeded -= OnPurchaseSucceeded;
			_manager.PurchaseFailed -= OnPurchaseFailed;
			_manager.PurchaseCanceled -= OnPurchaseCanceled;
			_manager.RestoreSucceeded -= OnRestoreSucceeded;
			_manager.RestoreFailed -= OnRestoreFailed;
			_manager.NeedParentalControl -= OnNeedParentalControl;
		}
	}
}
