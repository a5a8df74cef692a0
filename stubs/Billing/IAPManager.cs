// Stand-in for the platform billing service behind IIAPManager (DRARITEC.IAP): ALWAYS UNPAID. Init lists the products
// (never purchased); a purchase asks for the parental gate when someone listens, then fails (or is cancelled at the
// gate); a restore finds nothing. Without internet every request fails. Nothing here can make a product owned.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DRARITEC.IAP
{
    internal sealed class ProductWrapper : IProduct
    {
        internal ProductWrapper(ProductInfo info) { Id = info.Id; ProductType = info.ProductType; }

        public string Id { get; private set; }
        public bool CanBePurchased { get { return true; } }
        public bool IsPurchased { get { return false; } }
        public string LocalizedTitle { get { return Id; } }
        public string LocalizedDescription { get { return Id; } }
        // The stand-in store has one price tier.
        public string LocalizedPrice { get { return "$0.99"; } }
        public string Currency { get { return "USD"; } }
        public float Price { get { return 0.99f; } }
        public string TransactionId { get { return ""; } }
        public ProductType ProductType { get; private set; }
    }

    public class IAPManager : MonoBehaviour, IIAPManager
    {
        private static IAPManager _instance;
        private readonly List<IProduct> _products = new List<IProduct>();
        private IProduct _pending;

        public event Action InitSucceeded, InitFailed, RestoreSucceeded, RestoreFailed, NeedParentalControl;
        public event Action<IProduct> PurchaseSucceeded, PurchaseFailed, PurchaseCanceled;

        public static IAPManager Instance
        {
            get
            {
                if (IsInstanceAlive()) return _instance;
                var go = new GameObject("IAPManager");
                DontDestroyOnLoad(go);
                return _instance = go.AddComponent<IAPManager>();
            }
        }

        // Alive while its object is in the running player (not destroyed, not left behind by a host reset).
        public static bool IsInstanceAlive() { return _instance && FindObjectOfType<IAPManager>() == _instance; }

        public bool Inited { get; private set; }
        public bool PurchaseInProgress { get { return _pending != null; } }
        public bool RestoreInProgress { get { return false; } }

        private static bool Offline { get { return Application.internetReachability == NetworkReachability.NotReachable; } }

        public void Init(string validationAppId, ITimeProvider timeProvider, params ProductInfo[] productInfos)
        {
            if (Offline)
            {
                InitFailed?.Invoke();
                return;
            }
            _products.Clear();
            _products.AddRange(productInfos.Select(p => new ProductWrapper(p)));
            Inited = true;
            InitSucceeded?.Invoke();
        }

        public IEnumerable<IProduct> GetProducts() { return _products; }

        public void LaunchPurchase(IProduct product)
        {
            if (!Inited || Offline || PurchaseInProgress || !_products.Contains(product))
            {
                PurchaseFailed?.Invoke(product);
                return;
            }
            _pending = product;
            if (NeedParentalControl != null) NeedParentalControl();
            else ContinueTransaction();
        }

        // Past the parental gate the store is asked to charge, and it never does.
        public void ContinueTransaction() { Finish(PurchaseFailed); }

        public void CancelTransaction() { Finish(PurchaseCanceled); }

        private void Finish(Action<IProduct> result)
        {
            var product = _pending;
            _pending = null;
            if (product != null) result?.Invoke(product);
        }

        public void RestorePurchases()
        {
            if (!Inited || Offline) RestoreFailed?.Invoke();
            else RestoreSucceeded?.Invoke();
        }
    }
}
