// Stand-in for Unity IAP's codeless IAPButton and its store manager (no store: purchases are answered "unpaid" unless marked paid).
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.Purchasing
{
    public class IAPButton : MonoBehaviour
    {
        public string productId;
        public OnPurchaseCompletedEvent onPurchaseComplete = new OnPurchaseCompletedEvent();
        public OnPurchaseFailedEvent onPurchaseFailed = new OnPurchaseFailedEvent();

        // Clicking the Button beside it buys productId.
        void Start()
        {
            IAPButtonStoreManager.Instance.AddProduct(productId);
            var button = GetComponent<Button>();
            if (button != null)
            {
                button.onClick.AddListener(PurchaseProduct);
            }
        }

        void PurchaseProduct()
        {
            IAPButtonStoreManager.Instance.Purchase(this);
        }

        [Serializable]
        public class OnPurchaseCompletedEvent : UnityEvent<Product>
        {
        }

        [Serializable]
        public class OnPurchaseFailedEvent : UnityEvent<Product, PurchaseFailureReason>
        {
        }

        public class IAPButtonStoreManager
        {
            static IAPButtonStoreManager _instance;
            readonly FakeStore _store = new FakeStore();

            static IAPButtonStoreManager()
            {
                Driver.ResetHooks += () => _instance = null;
            }

            IAPButtonStoreManager()
            {
            }

            public static IAPButtonStoreManager Instance
            {
                get
                {
                    if (_instance == null)
                    {
                        _instance = new IAPButtonStoreManager();
                    }
                    return _instance;
                }
            }

            public bool Inited
            {
                // Always true here; in Unity IAP it is false until the store has initialized.
                get { return true; }
            }

            public IStoreController StoreController
            {
                get { return _store; }
            }

            public IExtensionProvider ExtensionProvider
            {
                get { return _store; }
            }

            // For a test: from now on a purchase of productId completes, and the product has a receipt (restore finds it).
            public void MarkPaid(string productId)
            {
                AddProduct(productId).hasReceipt = true;
            }

            internal Product AddProduct(string productId)
            {
                return _store.AddProduct(productId);
            }

            // The store answers on the next frame, as a real store answers later: completed when paid, failed otherwise.
            internal void Purchase(IAPButton button)
            {
                Product product = AddProduct(button.productId);
                Debug.Log("IAP: purchase " + product.definition.id);
                // Unlike a real store, the outcome rests only on hasReceipt, so unmarked products
                // fail as PaymentDeclined.
                Loom.QueueOnMainThread(() =>
                {
                    if (button == null)
                    {
                        return;
                    }
                    if (product.hasReceipt)
                    {
                        Debug.Log("IAP: purchase completed " + product.definition.id);
                        button.onPurchaseComplete.Invoke(product);
                    }
                    else
                    {
                        Debug.Log("IAP: purchase failed, not paid " + product.definition.id);
                        button.onPurchaseFailed.Invoke(product, PurchaseFailureReason.PaymentDeclined);
                    }
                });
            }
        }
    }

    // The fake store: the catalogue is every product id its buttons named or a test marked paid.
    class FakeStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        readonly ProductCollection _products = new ProductCollection();

        public ProductCollection products
        {
            get { return _products; }
        }

        internal Product AddProduct(string productId)
        {
            Product product = _products.WithID(productId);
            if (product == null)
            {
                // Any id becomes a Consumable product on first use, whereas Unity IAP knows only
                // the products from its catalogue or initialization.
                product = new Product(new ProductDefinition(productId, productId, ProductType.Consumable));
                _products.Add(product);
            }
            return product;
        }

        public void FetchAdditionalProducts(HashSet<ProductDefinition> additionalProducts, Action successCallback, Action<InitializationFailureReason> failCallback)
        {
            foreach (ProductDefinition definition in additionalProducts)
            {
                AddProduct(definition.id);
            }
            successCallback();
        }

        public T GetExtension<T>() where T : IStoreExtension
        {
            return this is T extension ? extension : default(T);
        }

        // Restoring succeeds; the products marked paid already hold their receipts.
        public void RestoreTransactions(Action<bool> callback)
        {
            callback(true);
        }
    }
}
