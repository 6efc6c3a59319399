// Stands in for Unity IAP (UnityEngine.Purchasing): the configuration builder, the store controller,
// the listener interface, products and purchase results. Plain billing stand-in: initialisation
// succeeds with the products asked for, and every purchase comes back failed as not paid
// (PaymentDeclined, through IStoreListener.OnPurchaseFailed) unless a test sets
// UnityPurchasing.TestPaymentAccepted, which nothing in the game or the host sets.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ExistingPurchasePending,
        ProductUnavailable,
        SignatureInvalid,
        UserCancelled,
        PaymentDeclined,
        DuplicateTransaction,
        Unknown
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown
    }

    public static class AppleAppStore
    {
        public const string Name = "AppleAppStore";
    }

    public static class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
        }

        public string id { get; private set; }
        public string storeSpecificId { get; private set; }
        public ProductType type { get; private set; }
    }

    public class ProductMetadata
    {
        public ProductMetadata(string priceString, string title, string description, string currencyCode, decimal localizedPrice)
        {
            localizedPriceString = priceString;
            localizedTitle = title;
            localizedDescription = description;
            isoCurrencyCode = currencyCode;
            this.localizedPrice = localizedPrice;
        }

        public string localizedPriceString { get; private set; }
        public string localizedTitle { get; private set; }
        public string localizedDescription { get; private set; }
        public string isoCurrencyCode { get; private set; }
        public decimal localizedPrice { get; private set; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata;
            availableToPurchase = true;
        }

        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public bool availableToPurchase { get; internal set; }
        public string transactionID { get; internal set; }
        public string receipt { get; internal set; }
    }

    public class ProductCollection
    {
        readonly Product[] products;

        internal ProductCollection(Product[] products)
        {
            this.products = products;
        }

        public Product[] all { get { return products; } }

        public Product WithID(string id)
        {
            for (int i = 0; i < products.Length; i++)
            {
                if (products[i].definition.id == id)
                    return products[i];
            }
            return null;
        }

    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; private set; }
    }

    /// <summary>Store-specific ids of one product (store name to id).</summary>
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly Dictionary<string, string> ids = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (string store in stores)
                ids[store] = id;
        }

        internal string Get(string store)
        {
            string id;
            return ids.TryGetValue(store, out id) ? id : null;
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return ids.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return ids.GetEnumerator();
        }
    }

    public interface IPurchasingModule
    {
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        static StandardPurchasingModule s_instance;

        public static StandardPurchasingModule Instance()
        {
            if (s_instance == null)
                s_instance = new StandardPurchasingModule();
            return s_instance;
        }
    }

    public class ConfigurationBuilder
    {
        readonly HashSet<ProductDefinition> m_products = new HashSet<ProductDefinition>();
        readonly List<ProductDefinition> m_order = new List<ProductDefinition>();

        ConfigurationBuilder()
        {
        }

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            // Both module arguments are ignored. In Unity IAP the module chooses and sets up the
            // store.
            return new ConfigurationBuilder();
        }

        public HashSet<ProductDefinition> products { get { return m_products; } }

        internal List<ProductDefinition> orderedProducts { get { return m_order; } }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            return AddProduct(id, type, null);
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            string storeId = id;
            if (storeIDs != null)
            {
                // The stand-in store answers as the platform this build runs on: Google Play,
                // falling back to the App Store id, then the product id.
                storeId = storeIDs.Get(GooglePlay.Name) ?? storeIDs.Get(AppleAppStore.Name) ?? id;
            }
            ProductDefinition def = new ProductDefinition(id, storeId, type);
            m_order.RemoveAll(d => d.id == id);
            m_products.RemoveWhere(d => d.id == id);
            m_order.Add(def);
            m_products.Add(def);
            return this;
        }
    }

    public interface IStoreExtension
    {
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
        void InitiatePurchase(string productId);
        void ConfirmPendingPurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public static class UnityPurchasing
    {
        /// <summary>
        /// Test-only switch: when true the stand-in store takes the payment and hands the purchase
        /// to ProcessPurchase with a receipt. Nothing in the game or the host sets it.
        /// </summary>
        public static bool TestPaymentAccepted = false;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (listener == null)
                throw new ArgumentNullException("listener");
            // The listener hears back before Initialize returns, in both branches. Unity IAP
            // answers asynchronously, on a later frame.
            if (builder == null || builder.orderedProducts.Count == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            StandInStoreController controller = new StandInStoreController(listener, builder.orderedProducts);
            listener.OnInitialized(controller, new StandInExtensionProvider());
        }
    }

    internal class StandInExtensionProvider : IExtensionProvider
    {
        public T GetExtension<T>() where T : IStoreExtension
        {
            // This stub gives null for every extension type, where Unity IAP gives the active
            // store's implementation.
            return default(T);
        }
    }

    internal class StandInStoreController : IStoreController
    {
        readonly IStoreListener listener;
        readonly ProductCollection collection;
        readonly HashSet<Product> pending = new HashSet<Product>();
        int transactionCount;

        public StandInStoreController(IStoreListener listener, List<ProductDefinition> definitions)
        {
            this.listener = listener;
            Product[] list = new Product[definitions.Count];
            for (int i = 0; i < definitions.Count; i++)
            {
                // No catalog is reachable, so there is no localized price to show.
                list[i] = new Product(definitions[i], new ProductMetadata(string.Empty, definitions[i].id, string.Empty, string.Empty, 0m));
            }
            collection = new ProductCollection(list);
        }

        public ProductCollection products { get { return collection; } }

        public void InitiatePurchase(string productId)
        {
            Product product = collection.WithID(productId);
            if (product == null)
            {
                listener.OnPurchaseFailed(new Product(new ProductDefinition(productId, productId, ProductType.Consumable), new ProductMetadata(string.Empty, productId, string.Empty, string.Empty, 0m)), PurchaseFailureReason.ProductUnavailable);
                return;
            }
            InitiatePurchase(product);
        }

        public void InitiatePurchase(Product product)
        {
            // OnPurchaseFailed and ProcessPurchase both run inside this call. In Unity IAP the
            // outcome arrives later, once the store replies.
            if (product == null || !product.availableToPurchase)
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                return;
            }
            if (pending.Contains(product))
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.ExistingPurchasePending);
                return;
            }
            if (!UnityPurchasing.TestPaymentAccepted)
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }

            transactionCount++;
            string transactionId = string.Format("STANDIN.{0}.{1}", product.definition.storeSpecificId, transactionCount);
            product.transactionID = transactionId;
            product.receipt = MakeReceipt(product, transactionId);
            pending.Add(product);
            PurchaseProcessingResult result = listener.ProcessPurchase(new PurchaseEventArgs(product));
            if (result == PurchaseProcessingResult.Complete)
                pending.Remove(product);
        }

        public void ConfirmPendingPurchase(Product product)
        {
            if (product != null)
                pending.Remove(product);
        }

        // The unified receipt: {"Store", "TransactionID", "Payload"}, the payload being the store's
        // own JSON as a string.
        static string MakeReceipt(Product product, string transactionId)
        {
            string payload = "{\"orderId\":\"" + transactionId + "\",\"productId\":\"" + product.definition.storeSpecificId
                + "\",\"purchaseToken\":\"" + transactionId + "\",\"purchaseState\":0}";
            return "{\"Store\":\"" + GooglePlay.Name + "\",\"TransactionID\":\"" + transactionId + "\",\"Payload\":\""
                + payload.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"}";
        }
    }
}
