// Stand-in for Unity IAP (UnityEngine.Purchasing), the billing of the app stores. The store lists
// the products that the game configures, with no price, and answers every purchase unpaid
// (PaymentDeclined). Only a test's own call to UnityPurchasing.TestCompletePurchase makes a
// purchase go through, and then only as far as the game's own receipt checks let it.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable = 0,
        NonConsumable = 1,
        Subscription = 2,
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable = 0,
        NoProductsAvailable = 1,
        AppNotKnown = 2,
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable = 0,
        ExistingPurchasePending = 1,
        ProductUnavailable = 2,
        SignatureInvalid = 3,
        UserCancelled = 4,
        PaymentDeclined = 5,
        DuplicateTransaction = 6,
        Unknown = 7,
    }

    public enum PurchaseProcessingResult
    {
        Complete = 0,
        Pending = 1,
    }

    public static class MacAppStore
    {
        public const string Name = "MacAppStore";
    }

    /// <summary>Store-specific product IDs, by store name.</summary>
    public class IDs : Dictionary<string, string>
    {
    }

    public class ProductDefinition
    {
        public string id { get; internal set; }
        public string storeSpecificId { get; internal set; }
        public ProductType type { get; internal set; }
    }

    public class ProductMetadata
    {
        public string localizedTitle { get; internal set; } = "";
        public string localizedDescription { get; internal set; } = "";
        public string isoCurrencyCode { get; internal set; } = "";
        public decimal localizedPrice { get; internal set; }
        public string localizedPriceString { get; internal set; } = "";
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; internal set; }
        public bool availableToPurchase { get; internal set; }
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }
    }

    public class ProductCollection
    {
        internal readonly List<Product> m_products = new List<Product>();

        public Product[] all
        {
            get { return m_products.ToArray(); }
        }

        public Product WithID(string id)
        {
            return m_products.Find(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
        void ConfirmPendingPurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreExtension
    {
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RegisterPurchaseDeferredListener(Action<Product> callback);
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IStoreConfiguration
    {
    }

    public interface IGooglePlayConfiguration : IStoreConfiguration
    {
        void SetPublicKey(string key);
    }

    public class StandardPurchasingModule
    {
        private static readonly StandardPurchasingModule s_instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance()
        {
            return s_instance;
        }
    }

    public class ConfigurationBuilder : IGooglePlayConfiguration
    {
        internal readonly List<ProductDefinition> m_products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public T Configure<T>() where T : IStoreConfiguration
        {
            // Any configuration type other than IGooglePlayConfiguration fails this cast, whereas
            // Unity IAP also serves the other stores' configurations.
            return (T)(object)this;
        }

        /// <summary>
        /// The key is not kept or used.
        /// </summary>
        public void SetPublicKey(string key)
        {
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            // The storeIDs argument is ignored, so every store uses the product's own id, where
            // Unity IAP takes each store's id from it.
            m_products.Add(new ProductDefinition { id = id, storeSpecificId = id, type = type });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        private sealed class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            internal IStoreListener m_listener;
            private readonly ProductCollection m_products = new ProductCollection();

            public Store(IStoreListener listener, ConfigurationBuilder builder)
            {
                m_listener = listener;
                foreach (ProductDefinition definition in builder.m_products)
                    m_products.m_products.Add(new Product
                    {
                        definition = definition,
                        metadata = new ProductMetadata { localizedTitle = definition.id },
                        availableToPurchase = true,
                    });
            }

            public ProductCollection products { get { return m_products; } }

            public void InitiatePurchase(string productId)
            {
                Product product = m_products.WithID(productId);
                if (product == null)
                {
                    m_listener.OnPurchaseFailed(new Product { definition = new ProductDefinition { id = productId, storeSpecificId = productId } }, PurchaseFailureReason.ProductUnavailable);
                    return;
                }
                m_listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }

            /// <summary>
            /// Nothing is confirmed, where Unity IAP uses this to finish a purchase that
            /// ProcessPurchase left Pending.
            /// </summary>
            public void ConfirmPendingPurchase(Product product) { }
            public T GetExtension<T>() where T : IStoreExtension { return (T)(object)this; }
            /// <summary>
            /// No deferred purchase is ever reported, and restoring always answers false, where
            /// Unity IAP answers true once the App Store restore succeeds.
            /// </summary>
            public void RegisterPurchaseDeferredListener(Action<Product> callback) { }
            public void RestoreTransactions(Action<bool> callback) { callback(false); }
        }

        private static Store s_store;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            s_store = new Store(listener, builder);
            // The listener is told synchronously, before Initialize returns, whereas Unity IAP
            // initializes asynchronously and calls back later.
            listener.OnInitialized(s_store, s_store);
        }

        /// <summary>
        /// Not Unity's, for tests only: the store reports the product bought, with the receipt
        /// given, to the listener that initialized it.
        /// </summary>
        public static PurchaseProcessingResult TestCompletePurchase(string productId, string receipt)
        {
            Product product = s_store.products.WithID(productId);
            product.receipt = receipt;
            product.transactionID = "test-" + productId;
            return s_store.m_listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
        }
    }
}

namespace UnityEngine.Purchasing.Security
{
    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message)
        {
        }
    }

    public interface IPurchaseReceipt
    {
        string productID { get; }
        DateTime purchaseDate { get; }
        string transactionID { get; }
    }

    /// <summary>
    /// Checks receipts against the store keys that GooglePlayTangle and AppleTangle hold. Those
    /// are generated from the stores' keys; without them no receipt passes.
    /// </summary>
    public class CrossPlatformValidator
    {
        private readonly byte[] m_googleKey;
        private readonly byte[] m_appleRoot;

        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
            m_googleKey = googlePublicKey;
            m_appleRoot = appleRootCert;
        }

        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            if (m_googleKey == null || m_googleKey.Length == 0 || m_appleRoot == null || m_appleRoot.Length == 0)
                throw new IAPSecurityException("No store key to validate the receipt with");
            // Even with both keys, every receipt is rejected and appBundleId is never used,
            // whereas Unity's validator checks each receipt's signature and bundle id and returns
            // its purchases.
            throw new IAPSecurityException("Invalid receipt");
        }
    }

    /// <summary>Generated from the Google Play key; no key was generated here.</summary>
    public static class GooglePlayTangle
    {
        public static byte[] Data()
        {
            return new byte[0];
        }
    }

    /// <summary>Generated from Apple's root certificate; none was generated here.</summary>
    public static class AppleTangle
    {
        public static byte[] Data()
        {
            return new byte[0];
        }
    }
}
