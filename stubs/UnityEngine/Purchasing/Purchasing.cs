// Stand-in for Unity IAP (UnityEngine.Purchasing): products, the configuration builder, and the purchasing manager that
// joins a store to the game's listener. Billing answers unpaid: the standard store has no billing service (its setup fails
// as PurchasingUnavailable) and nothing here makes a purchase succeed; only a store's own OnPurchaseSucceeded call (a test's) does.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum PurchaseProcessingResult { Complete, Pending }

    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled,
        PaymentDeclined, DuplicateTransaction, Unknown
    }

    public enum StoreSpecificPurchaseErrorCode { Unknown }

    public enum Result { True, False, Unsupported }

    /// <summary>Store-specific ids of one product: id by store name.</summary>
    public partial class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly Dictionary<string, string> m_Dic = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (string store in stores) m_Dic[store] = id;
        }

        public void Add(string id, params object[] stores)
        {
            foreach (object store in stores) m_Dic[store.ToString()] = id;
        }

        internal string SpecificIDForStore(string store, string defaultValue) => store != null && m_Dic.TryGetValue(store, out string id) ? id : defaultValue;

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() => m_Dic.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => m_Dic.GetEnumerator();
    }

    public partial class ProductDefinition
    {
        public string id { get; private set; }
        public string storeSpecificId { get; private set; }
        public ProductType type { get; private set; }
        public bool enabled { get; private set; } = true;

        public ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId ?? id;
            this.type = type;
        }

        public ProductDefinition(string id, ProductType type) : this(id, null, type) { }

        public override bool Equals(object obj) => obj is ProductDefinition other && other.id == id;
        public override int GetHashCode() => id?.GetHashCode() ?? 0;
    }

    public partial class ProductMetadata
    {
        public string localizedPriceString { get; internal set; }
        public string localizedTitle { get; internal set; }
        public string localizedDescription { get; internal set; }
        public string isoCurrencyCode { get; internal set; }
        public decimal localizedPrice { get; internal set; }

        public ProductMetadata(string priceString, string title, string description, string currencyCode, decimal localizedPrice)
        {
            localizedPriceString = priceString;
            localizedTitle = title;
            localizedDescription = description;
            isoCurrencyCode = currencyCode;
            this.localizedPrice = localizedPrice;
        }

        public ProductMetadata() { }
    }

    public partial class ProductDescription
    {
        public string storeSpecificId { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public string receipt { get; private set; }
        public string transactionId { get; set; }
        public ProductType type { get; private set; }

        public ProductDescription(string id, ProductMetadata metadata, string receipt, string transactionId, ProductType type)
        {
            storeSpecificId = id;
            this.metadata = metadata;
            this.receipt = receipt;
            this.transactionId = transactionId;
            this.type = type;
        }

        public ProductDescription(string id, ProductMetadata metadata) : this(id, metadata, null, null, ProductType.Consumable) { }
    }

    public partial class Product
    {
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; internal set; }
        public bool availableToPurchase { get; internal set; }
        public string transactionID { get; internal set; }
        public string appleOriginalTransactionID { get; internal set; }
        public bool appleProductIsRestored { get; internal set; }
        public string receipt { get; internal set; }
        public bool hasReceipt => !string.IsNullOrEmpty(receipt);

        internal Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata ?? new ProductMetadata();
        }
    }

    public partial class ProductCollection
    {
        readonly List<Product> m_Products = new List<Product>();

        internal void Add(Product p) => m_Products.Add(p);
        public Product[] all => m_Products.ToArray();
        public HashSet<Product> set => new HashSet<Product>(m_Products);
        public Product WithID(string id) => m_Products.FirstOrDefault(p => p.definition.id == id);
        public Product WithStoreSpecificID(string id) => m_Products.FirstOrDefault(p => p.definition.storeSpecificId == id);
    }

    public partial class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }

        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }
    }

    public partial class PurchaseFailureDescription
    {
        public string productId { get; private set; }
        public PurchaseFailureReason reason { get; private set; }
        public string message { get; private set; }

        public PurchaseFailureDescription(string productId, PurchaseFailureReason reason, string message)
        {
            this.productId = productId;
            this.reason = reason;
            this.message = message;
        }
    }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        void OnInitializeFailed(InitializationFailureReason error, string message);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs purchaseEvent);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product, string payload);
        void InitiatePurchase(string productId, string payload);
        void InitiatePurchase(Product product);
        void InitiatePurchase(string productId);
        void FetchAdditionalProducts(HashSet<ProductDefinition> additionalProducts, Action successCallback, Action<InitializationFailureReason> failCallback);
        void FetchAdditionalProducts(HashSet<ProductDefinition> additionalProducts, Action successCallback, Action<InitializationFailureReason, string> failCallback);
        void ConfirmPendingPurchase(Product product);
    }

    public interface IStoreExtension { }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool, string> callback);
        Dictionary<string, string> GetIntroductoryPriceDictionary();
    }

    public interface ITransactionHistoryExtensions : IStoreExtension
    {
        PurchaseFailureDescription GetLastPurchaseFailureDescription();
        StoreSpecificPurchaseErrorCode GetLastStoreSpecificPurchaseErrorCode();
    }

    /// <summary>Collects the modules' stores and the products to sell.</summary>
    public partial class ConfigurationBuilder : IPurchasingBinder
    {
        readonly HashSet<ProductDefinition> m_Products = new HashSet<ProductDefinition>();
        internal readonly List<KeyValuePair<string, IStore>> m_Stores = new List<KeyValuePair<string, IStore>>();

        public HashSet<ProductDefinition> products => m_Products;

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            var builder = new ConfigurationBuilder();
            first?.Configure(builder);
            foreach (IPurchasingModule m in rest) m?.Configure(builder);
            return builder;
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type) => AddProduct(id, type, null);

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            string store = m_Stores.Count > 0 ? m_Stores[0].Key : null;
            string specific = storeIDs != null ? storeIDs.SpecificIDForStore(store, storeIDs.Select(kv => kv.Value).FirstOrDefault() ?? id) : id;
            m_Products.Add(new ProductDefinition(id, specific, type));
            return this;
        }

        public ConfigurationBuilder AddProducts(IEnumerable<ProductDefinition> products)
        {
            foreach (ProductDefinition p in products) m_Products.Add(p);
            return this;
        }

        public void RegisterStore(string name, IStore store) => m_Stores.Add(new KeyValuePair<string, IStore>(name, store));
    }

    /// <summary>The platform's own store module. There is no billing service here: its store's setup fails.</summary>
    public partial class StandardPurchasingModule : IPurchasingModule
    {
        static StandardPurchasingModule s_Instance;

        public static StandardPurchasingModule Instance() => s_Instance ?? (s_Instance = new StandardPurchasingModule());

        public void Configure(IPurchasingBinder binder) => binder.RegisterStore("NoBilling", new UnavailableStore());

        sealed class UnavailableStore : IStore
        {
            IStoreCallback m_Callback;

            public void Initialize(IStoreCallback callback) => m_Callback = callback;

            public void RetrieveProducts(ReadOnlyCollection<ProductDefinition> products)
                => m_Callback?.OnSetupFailed(InitializationFailureReason.PurchasingUnavailable, "no billing service");

            public void Purchase(ProductDefinition product, string developerPayload)
                => m_Callback?.OnPurchaseFailed(new PurchaseFailureDescription(product.storeSpecificId, PurchaseFailureReason.PurchasingUnavailable, "no billing service"));

            public void FinishTransaction(ProductDefinition product, string transactionId) { }
        }
    }

    public static partial class UnityPurchasing
    {
        /// <summary>Starts the first registered store; the listener hears OnInitialized or OnInitializeFailed when the store answers.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (builder.m_Stores.Count == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.PurchasingUnavailable, "no store registered");
                return;
            }
            var manager = new PurchasingManager(listener, builder.m_Stores[0].Value);
            manager.Start(builder.products);
        }

        public static void ClearTransactionLog() { }
    }

    /// <summary>Joins the store (its callback) to the listener (the controller it is handed).</summary>
    internal sealed class PurchasingManager : IStoreCallback, IStoreController, IExtensionProvider
    {
        readonly IStoreListener m_Listener;
        readonly IStore m_Store;
        readonly ProductCollection m_Products = new ProductCollection();
        bool m_Initialised;
        Action m_FetchSuccess;
        Action<InitializationFailureReason, string> m_FetchFailed;

        internal PurchasingManager(IStoreListener listener, IStore store)
        {
            m_Listener = listener;
            m_Store = store;
        }

        internal void Start(HashSet<ProductDefinition> definitions)
        {
            foreach (ProductDefinition d in definitions) m_Products.Add(new Product(d, null));
            m_Store.Initialize(this);
            m_Store.RetrieveProducts(new ReadOnlyCollection<ProductDefinition>(definitions.ToList()));
        }

        public ProductCollection products => m_Products;

        public T GetExtension<T>() where T : IStoreExtension => m_Store is T extension ? extension : default;

        // ---- IStoreCallback ----

        public void OnSetupFailed(InitializationFailureReason reason, string message)
        {
            if (!m_Initialised)
            {
                m_Listener.OnInitializeFailed(reason, message);
                return;
            }
            Action<InitializationFailureReason, string> failed = m_FetchFailed;
            m_FetchFailed = null;
            m_FetchSuccess = null;
            failed?.Invoke(reason, message);
        }

        public void OnProductsRetrieved(List<ProductDescription> products)
        {
            foreach (ProductDescription d in products ?? new List<ProductDescription>())
            {
                Product p = m_Products.WithStoreSpecificID(d.storeSpecificId);
                if (p == null) continue;
                p.metadata = d.metadata ?? p.metadata;
                p.availableToPurchase = true;
                if (!string.IsNullOrEmpty(d.receipt))
                {
                    p.receipt = d.receipt;
                    p.transactionID = d.transactionId;
                }
            }
            if (!m_Initialised)
            {
                if (!m_Products.all.Any(p => p.availableToPurchase))
                {
                    m_Listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable, "no products available");
                    return;
                }
                m_Initialised = true;
                m_Listener.OnInitialized(this, this);
                foreach (Product p in m_Products.all.Where(x => x.hasReceipt)) Process(p);
                return;
            }
            Action success = m_FetchSuccess;
            m_FetchSuccess = null;
            m_FetchFailed = null;
            success?.Invoke();
        }

        public void OnPurchaseSucceeded(string storeSpecificId, string receipt, string transactionIdentifier)
        {
            Product p = FindProductById(storeSpecificId);
            if (p == null) return;
            p.receipt = receipt;
            p.transactionID = transactionIdentifier;
            Process(p);
        }

        void Process(Product p)
        {
            if (m_Listener.ProcessPurchase(new PurchaseEventArgs(p)) == PurchaseProcessingResult.Complete)
            {
                m_Store.FinishTransaction(p.definition, p.transactionID);
            }
        }

        public void OnPurchaseFailed(PurchaseFailureDescription description)
        {
            Product p = FindProductById(description?.productId);
            m_Listener.OnPurchaseFailed(p, description?.reason ?? PurchaseFailureReason.Unknown);
        }

        public Product FindProductById(string storeSpecificId) => storeSpecificId == null ? null : m_Products.WithStoreSpecificID(storeSpecificId) ?? m_Products.WithID(storeSpecificId);

        public ProductCollection productCollection => m_Products;

        // ---- IStoreController ----

        public void InitiatePurchase(Product product, string payload)
        {
            if (product == null) return;
            if (!product.availableToPurchase)
            {
                m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                return;
            }
            m_Store.Purchase(product.definition, payload);
        }

        public void InitiatePurchase(string productId, string payload) => InitiatePurchase(m_Products.WithID(productId), payload);
        public void InitiatePurchase(Product product) => InitiatePurchase(product, string.Empty);
        public void InitiatePurchase(string productId) => InitiatePurchase(productId, string.Empty);

        public void FetchAdditionalProducts(HashSet<ProductDefinition> additionalProducts, Action successCallback, Action<InitializationFailureReason> failCallback)
            => FetchAdditionalProducts(additionalProducts, successCallback, (r, m) => failCallback?.Invoke(r));

        public void FetchAdditionalProducts(HashSet<ProductDefinition> additionalProducts, Action successCallback, Action<InitializationFailureReason, string> failCallback)
        {
            foreach (ProductDefinition d in additionalProducts)
            {
                if (m_Products.WithID(d.id) == null) m_Products.Add(new Product(d, null));
            }
            m_FetchSuccess = successCallback;
            m_FetchFailed = failCallback;
            m_Store.RetrieveProducts(new ReadOnlyCollection<ProductDefinition>(additionalProducts.ToList()));
        }

        public void ConfirmPendingPurchase(Product product)
        {
            if (product != null) m_Store.FinishTransaction(product.definition, product.transactionID);
        }
    }

    /// <summary>What a subscription's receipt says. A product without a receipt is not subscribed.</summary>
    public partial class SubscriptionManager
    {
        readonly Product m_Product;
        readonly string m_IntroJson;

        public SubscriptionManager(Product product, string introJson)
        {
            m_Product = product;
            m_IntroJson = introJson;
        }

        public SubscriptionInfo getSubscriptionInfo() => new SubscriptionInfo(m_Product?.definition.storeSpecificId, m_Product != null && m_Product.hasReceipt);
    }

    public partial class SubscriptionInfo
    {
        readonly string m_ProductId;
        readonly bool m_HasReceipt;
        readonly DateTime m_PurchaseDate;

        public SubscriptionInfo(string productId, bool hasReceipt)
        {
            m_ProductId = productId;
            m_HasReceipt = hasReceipt;
            m_PurchaseDate = DateTime.UtcNow;
        }

        public string getProductId() => m_ProductId;
        public DateTime getPurchaseDate() => m_PurchaseDate;
        public Result isSubscribed() => m_HasReceipt ? Result.True : Result.False;
        public Result isExpired() => m_HasReceipt ? Result.False : Result.True;
        public Result isCancelled() => Result.False;
        public Result isFreeTrial() => Result.False;
        public Result isAutoRenewing() => m_HasReceipt ? Result.True : Result.False;
        public Result isIntroductoryPricePeriod() => Result.False;
        public TimeSpan getRemainingTime() => TimeSpan.Zero;
        public DateTime getExpireDate() => m_PurchaseDate;
        public DateTime getCancelDate() => DateTime.MinValue;
        public TimeSpan getFreeTrialPeriod() => TimeSpan.Zero;
        public TimeSpan getSubscriptionPeriod() => TimeSpan.Zero;
        public string getFreeTrialPeriodString() => string.Empty;
        public string getSkuDetails() => string.Empty;
        public string getSubscriptionInfoJsonString() => string.Empty;
        public string getIntroductoryPrice() => string.Empty;
        public TimeSpan getIntroductoryPricePeriod() => TimeSpan.Zero;
        public long getIntroductoryPricePeriodCycles() => 0;
    }
}

namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingBinder
    {
        void RegisterStore(string name, IStore store);
    }

    public interface IPurchasingModule
    {
        void Configure(IPurchasingBinder binder);
    }

    public interface IStore
    {
        void Initialize(IStoreCallback callback);
        void RetrieveProducts(ReadOnlyCollection<ProductDefinition> products);
        void Purchase(ProductDefinition product, string developerPayload);
        void FinishTransaction(ProductDefinition product, string transactionId);
    }

    public interface IStoreCallback
    {
        ProductCollection products { get; }
        void OnSetupFailed(InitializationFailureReason reason, string message);
        void OnProductsRetrieved(List<ProductDescription> products);
        void OnPurchaseSucceeded(string storeSpecificId, string receipt, string transactionIdentifier);
        void OnPurchaseFailed(PurchaseFailureDescription desc);
        Product FindProductById(string storeSpecificId);
    }
}

namespace UnityEngine.Purchasing.MiniJSON
{
    /// <summary>Unity IAP's small JSON reader and writer: objects as Dictionary&lt;string, object&gt;, arrays as List&lt;object&gt;, numbers as long or double.</summary>
    public static class Json
    {
        public static object Deserialize(string json)
        {
            if (json == null) return null;
            try
            {
                using (System.Text.Json.JsonDocument doc = System.Text.Json.JsonDocument.Parse(json))
                {
                    return Convert(doc.RootElement);
                }
            }
            catch (System.Text.Json.JsonException)
            {
                return null;
            }
        }

        static object Convert(System.Text.Json.JsonElement e)
        {
            switch (e.ValueKind)
            {
                case System.Text.Json.JsonValueKind.Object:
                    var d = new Dictionary<string, object>();
                    foreach (System.Text.Json.JsonProperty p in e.EnumerateObject()) d[p.Name] = Convert(p.Value);
                    return d;
                case System.Text.Json.JsonValueKind.Array:
                    var l = new List<object>();
                    foreach (System.Text.Json.JsonElement x in e.EnumerateArray()) l.Add(Convert(x));
                    return l;
                case System.Text.Json.JsonValueKind.String: return e.GetString();
                case System.Text.Json.JsonValueKind.Number: return e.TryGetInt64(out long n) ? (object)n : e.GetDouble();
                case System.Text.Json.JsonValueKind.True: return true;
                case System.Text.Json.JsonValueKind.False: return false;
                default: return null;
            }
        }

        public static string Serialize(object obj) => System.Text.Json.JsonSerializer.Serialize(obj);
    }
}
