// Stand-in for Unity IAP (UnityEngine.Purchasing): a store with no billing. Initialize hands the listener a
// controller with the built products; every purchase answers unpaid (PaymentDeclined). Only a test's own call
// to UnityPurchasing.CompletePurchaseForTest makes a purchase succeed.
using System;
using System.Linq;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Has no members here, unlike the enum of failure reasons in Unity IAP.
    /// </summary>
    public enum InitializationFailureReason
    {
    }

    public enum PurchaseProcessingResult
    {
        Complete,
    }

    public enum PurchaseFailureReason
    {
        ProductUnavailable,
        PaymentDeclined,
    }

    public interface IExtensionProvider
    {
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    public class ProductDefinition
    {
        public string id { get; }

        public ProductDefinition(string id)
        {
            this.id = id;
        }
    }

    public class ProductMetadata
    {
        /// <summary>
        /// Fixed texts for every product; in Unity IAP the price, title and description come from
        /// the store.
        /// </summary>
        public string localizedPriceString { get; } = "¥6.00";
        public string localizedTitle { get; } = "Support us";
        public string localizedDescription { get; } = "Stand-in store product";
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; } = new ProductMetadata();

        public Product(string id)
        {
            definition = new ProductDefinition(id);
        }
    }

    public class ProductCollection
    {
        public Product[] all { get; }

        public ProductCollection(Product[] all)
        {
            this.all = all;
        }
    }

    /// <summary>
    /// Carries nothing here; in Unity IAP it holds the purchased product as purchasedProduct.
    /// </summary>
    public class PurchaseEventArgs
    {
    }

    public static class UnityPurchasing
    {
        static IStoreListener _listener;
        static StoreController _controller;
        static object _pendingAnswer; // the purchase still waiting for the store's answer

        static UnityPurchasing()
        {
            Engine.SceneReset += () =>
            {
                _listener = null;
                _controller = null;
            };
        }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            _listener = listener;
            _controller = new StoreController(builder.Products.ToArray());
            // Calls OnInitialized at once, within Initialize, and never OnInitializeFailed; Unity
            // IAP answers later, once the store has replied.
            listener.OnInitialized(_controller, new ExtensionProvider());
        }

        /// <summary>
        /// Test hook: completes a paid purchase of productId, as a store would after payment:
        /// calls the listener's ProcessPurchase. Nothing in the stand-in calls it.
        /// </summary>
        public static PurchaseProcessingResult CompletePurchaseForTest(string productId)
        {
            if (_controller == null)
            {
                throw new InvalidOperationException("UnityPurchasing is not initialised.");
            }
            if (_controller.Find(productId) == null)
            {
                throw new ArgumentException("No product with id " + productId, nameof(productId));
            }
            _pendingAnswer = null; // this purchase is answered paid, not declined
            return _listener.ProcessPurchase(new PurchaseEventArgs());
        }

        class ExtensionProvider : IExtensionProvider
        {
        }

        class StoreController : IStoreController
        {
            public ProductCollection products { get; }

            public StoreController(Product[] all)
            {
                products = new ProductCollection(all);
            }

            public Product Find(string id)
            {
                return products.all.FirstOrDefault(p => p.definition.id == id);
            }

            public void InitiatePurchase(string productId)
            {
                Product product = Find(productId);
                PurchaseFailureReason reason = PurchaseFailureReason.PaymentDeclined;
                if (product == null)
                {
                    product = new Product(productId);
                    reason = PurchaseFailureReason.ProductUnavailable;
                }
                IStoreListener listener = _listener;
                Debug.Log("Store: purchase of " + productId + " started");
                // The stand-in store has no billing: the answer is always unpaid.
                object answer = _pendingAnswer = new object();
                Engine.After(1f, () =>
                {
                    if (_pendingAnswer == answer) listener.OnPurchaseFailed(product, reason);
                });
            }
        }
    }
}
