// Stand-in for Unity IAP (UnityEngine.Purchasing, a Unity package): the purchasing flow between the game's listener
// and a store. A store the game registers through its own purchasing module is driven as Unity IAP drives it
// (initialize, retrieve products, purchase, finish the transaction). With no such store there is no billing here:
// initialization fails with PurchasingUnavailable, so nothing is ever paid.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable = 0,
        NonConsumable = 1,
        Subscription = 2
    }

    public enum PurchaseProcessingResult
    {
        Complete = 0,
        Pending = 1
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
        Unknown = 7
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable = 0,
        NoProductsAvailable = 1,
        AppNotKnown = 2
    }

    public enum AppStore
    {
        NotSpecified = 0, GooglePlay = 1, AmazonAppStore = 2, UDP = 3, MacAppStore = 4, AppleAppStore = 5, WinRT = 6, fake = 7
    }

    public enum FakeStoreUIMode
    {
        Default = 0,
        StandardUser = 1,
        DeveloperUser = 2
    }

    public enum SubscriptionPeriodUnit
    {
        Day = 0,
        Month = 1,
        Week = 2,
        Year = 3,
        NotAvailable = 4
    }

    public enum GooglePlayProrationMode
    {
        UnknownSubscriptionUpgradeDowngradePolicy = 0,
        ImmediateWithTimeProration = 1,
        ImmediateAndChargeProratedPrice = 2,
        ImmediateWithoutProration = 3,
        Deferred = 4,
        ImmediateAndChargeFullPrice = 5
    }

    public enum Result
    {
        True = 0,
        False = 1,
        Unsupported = 2
    }

    public partial class PayoutDefinition
    {
        public string typeString { get; set; } = "";
        public string subtype { get; set; } = "";
        public double quantity { get; set; }
        public string data { get; set; } = "";
    }

    public partial class ProductDefinition
    {
        public ProductDefinition(string id, string storeSpecificId, ProductType type) : this(id, storeSpecificId, type, true) { }
        public ProductDefinition(string id, string storeSpecificId, ProductType type, bool enabled)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId ?? id;
            this.type = type;
            this.enabled = enabled;
        }
        public ProductDefinition(string id, ProductType type) : this(id, id, type) { }

        public string id { get; }
        public string storeSpecificId { get; }
        public ProductType type { get; }
        public bool enabled { get; }
        public PayoutDefinition payout => payouts.FirstOrDefault();
        public IEnumerable<PayoutDefinition> payouts { get; } = new List<PayoutDefinition>();

        public override bool Equals(object obj) => obj is ProductDefinition p && p.id == id;
        public override int GetHashCode() => id.GetHashCode();
    }

    public partial class ProductMetadata
    {
        public ProductMetadata() { }
        public ProductMetadata(string priceString, string title, string description, string currencyCode, decimal localizedPrice)
        {
            localizedPriceString = priceString;
            localizedTitle = title;
            localizedDescription = description;
            isoCurrencyCode = currencyCode;
            this.localizedPrice = localizedPrice;
        }

        public string localizedPriceString { get; internal set; } = "";
        public string localizedTitle { get; internal set; } = "";
        public string localizedDescription { get; internal set; } = "";
        public string isoCurrencyCode { get; internal set; } = "";
        public decimal localizedPrice { get; internal set; }
    }

    public partial class Product
    {
        internal Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata ?? new ProductMetadata();
        }

        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; internal set; }
        public bool availableToPurchase { get; internal set; }
        public string transactionID { get; internal set; }
        public string receipt { get; internal set; }
        public bool hasReceipt => !string.IsNullOrEmpty(receipt);
        public string appleOriginalTransactionID { get; internal set; }
        public bool appleProductIsRestored { get; internal set; }

        public override bool Equals(object obj) => obj is Product p && p.definition.Equals(definition);
        public override int GetHashCode() => definition.GetHashCode();
    }

    public partial class ProductCollection
    {
        readonly List<Product> m_Products;

        internal ProductCollection(IEnumerable<Product> products)
        {
            m_Products = products.ToList();
            set = new HashSet<Product>(m_Products);
        }

        public HashSet<Product> set { get; }
        public Product[] all => set.ToArray();
        public Product WithID(string id) => set.FirstOrDefault(p => p.definition.id == id);
        public Product WithStoreSpecificID(string id) => set.FirstOrDefault(p => p.definition.storeSpecificId == id);
        internal void Add(Product p)
        {
            if (set.Add(p)) m_Products.Add(p);
        }
    }

    public partial class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly Dictionary<string, string> m_Dic = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (string s in stores) m_Dic[s] = id;
        }
        public void Add(string id, params object[] stores)
        {
            foreach (object s in stores) m_Dic[s.ToString()] = id;
        }
        internal string SpecificIDForStore(string store, string defaultValue) => m_Dic.TryGetValue(store, out string id) ? id : defaultValue;
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() => m_Dic.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
        public Product purchasedProduct { get; }
    }

    public interface IStoreExtension { }
    public interface IStoreConfiguration { }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product, string payload);
        void InitiatePurchase(string productId, string payload);
        void InitiatePurchase(Product product);
        void InitiatePurchase(string productId);
        void FetchAdditionalProducts(HashSet<ProductDefinition> additionalProducts, Action successCallback, Action<InitializationFailureReason> failCallback);
        void ConfirmPendingPurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        void OnInitializeFailed(InitializationFailureReason error, string message);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs purchaseEvent);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public interface IDetailedStoreListener : IStoreListener
    {
        void OnPurchaseFailed(Product product, PurchaseFailureDescription failureDescription);
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RefreshAppReceipt(Action<string> successCallback, Action errorCallback);
        string GetTransactionReceiptForProduct(Product product);
        void RestoreTransactions(Action<bool> callback);
        void RegisterPurchaseDeferredListener(Action<Product> callback);
        void SetApplicationUsername(string applicationUsername);
        Dictionary<string, string> GetIntroductoryPriceDictionary();
        Dictionary<string, string> GetProductDetails();
        bool simulateAskToBuy { get; set; }
        void ContinuePromotionalPurchases();
        void SetStorePromotionVisibility(Product product, AppleStorePromotionVisibility visible);
    }

    public enum AppleStorePromotionVisibility
    {
        Default = 0,
        Hide = 1,
        Show = 2
    }

    public interface ITransactionHistoryExtensions : IStoreExtension
    {
        PurchaseFailureDescription GetLastPurchaseFailureDescription();
        StoreSpecificPurchaseErrorCode GetLastStoreSpecificPurchaseErrorCode();
    }

    public interface IGooglePlayStoreExtensions : IStoreExtension
    {
        void UpgradeDowngradeSubscription(string oldSku, string newSku);
        void UpgradeDowngradeSubscription(string oldSku, string newSku, int desiredProrationMode);
        void UpgradeDowngradeSubscription(string oldSku, string newSku, GooglePlayProrationMode desiredProrationMode);
        void RestoreTransactions(Action<bool, string> callback);
        bool IsPurchasedProductDeferred(Product product);
    }

    public enum StoreSpecificPurchaseErrorCode
    {
        SKErrorUnknown = 0, SKErrorClientInvalid = 1, SKErrorPaymentCancelled = 2, SKErrorPaymentInvalid = 3,
        SKErrorPaymentNotAllowed = 4, SKErrorStoreProductNotAvailable = 5, Unknown = 100
    }

    /// <summary>The store extensions when there is no store: nothing to restore, no receipts, no failures recorded.</summary>
    internal sealed class NoStoreExtensions : IAppleExtensions, ITransactionHistoryExtensions, IGooglePlayStoreExtensions
    {
        internal PurchaseFailureDescription m_LastFailure;

        public void RefreshAppReceipt(Action<string> successCallback, Action errorCallback) => errorCallback?.Invoke();
        public string GetTransactionReceiptForProduct(Product product) => "";
        public void RestoreTransactions(Action<bool> callback) => callback?.Invoke(false);
        public void RegisterPurchaseDeferredListener(Action<Product> callback) { }
        public void SetApplicationUsername(string applicationUsername) { }
        public Dictionary<string, string> GetIntroductoryPriceDictionary() => new Dictionary<string, string>();
        public Dictionary<string, string> GetProductDetails() => new Dictionary<string, string>();
        public bool simulateAskToBuy { get; set; }
        public void ContinuePromotionalPurchases() { }
        public void SetStorePromotionVisibility(Product product, AppleStorePromotionVisibility visible) { }
        public PurchaseFailureDescription GetLastPurchaseFailureDescription() => m_LastFailure;
        public StoreSpecificPurchaseErrorCode GetLastStoreSpecificPurchaseErrorCode() => StoreSpecificPurchaseErrorCode.Unknown;
        public void UpgradeDowngradeSubscription(string oldSku, string newSku) { }
        public void UpgradeDowngradeSubscription(string oldSku, string newSku, int desiredProrationMode) { }
        public void UpgradeDowngradeSubscription(string oldSku, string newSku, GooglePlayProrationMode desiredProrationMode) { }
        public void RestoreTransactions(Action<bool, string> callback) => callback?.Invoke(false, "no store");
        public bool IsPurchasedProductDeferred(Product product) => false;
    }

    public partial class ConfigurationBuilder
    {
        readonly PurchasingBinder m_Binder;
        readonly HashSet<ProductDefinition> m_Products = new HashSet<ProductDefinition>();

        ConfigurationBuilder(PurchasingBinder binder) { m_Binder = binder; }

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            var binder = new PurchasingBinder();
            first?.Configure(binder);
            foreach (IPurchasingModule m in rest) m?.Configure(binder);
            return new ConfigurationBuilder(binder);
        }

        internal PurchasingBinder Binder => m_Binder;
        public HashSet<ProductDefinition> products => m_Products;
        public bool useCatalogProvider { get; set; }

        public T Configure<T>() where T : IStoreConfiguration => m_Binder.Configuration<T>();

        public ConfigurationBuilder AddProduct(string id, ProductType type) => AddProduct(id, type, null);
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            string specific = storeIDs?.SpecificIDForStore(m_Binder.StoreName ?? "", id) ?? id;
            // When the IDs hold no entry for the registered store name, the first entry's id is
            // used instead of the product id; for example, IDs that map only GooglePlay to
            // gp.coins, with no store registered, give gp.coins, where Unity IAP falls back to the
            // product id.
            if (storeIDs != null && specific == id && storeIDs.Any()) specific = storeIDs.First().Value;
            m_Products.Add(new ProductDefinition(id, specific, type));
            return this;
        }
        public ConfigurationBuilder AddProducts(IEnumerable<ProductDefinition> products)
        {
            foreach (ProductDefinition p in products) m_Products.Add(p);
            return this;
        }
    }

    internal sealed class PurchasingBinder : IPurchasingBinder
    {
        readonly Dictionary<Type, IStoreExtension> m_Extensions = new Dictionary<Type, IStoreExtension>();
        readonly Dictionary<Type, IStoreConfiguration> m_Configurations = new Dictionary<Type, IStoreConfiguration>();

        public string StoreName { get; private set; }
        public IStore Store { get; private set; }

        public void RegisterStore(string name, IStore store)
        {
            if (Store != null || store == null) return;
            StoreName = name;
            Store = store;
        }
        public void RegisterExtension<T>(T instance) where T : IStoreExtension => m_Extensions[typeof(T)] = instance;
        public void RegisterConfiguration<T>(T instance) where T : IStoreConfiguration => m_Configurations[typeof(T)] = instance;
        public T GetExtension<T>() where T : IStoreExtension
            => m_Extensions.TryGetValue(typeof(T), out IStoreExtension e) ? (T)e : default;
        public T Configuration<T>() where T : IStoreConfiguration
            => m_Configurations.TryGetValue(typeof(T), out IStoreConfiguration c) ? (T)c : default;
        /// <summary>
        /// Catalog providers are ignored here, as is useCatalogProvider; Unity IAP asks them for
        /// the product definitions.
        /// </summary>
        public void SetCatalogProvider(ICatalogProvider provider) { }
        public void SetCatalogProviderFunction(Action<Action<HashSet<ProductDefinition>>> func) { }
    }

    public interface ICatalogProvider
    {
        void FetchProducts(Action<HashSet<ProductDefinition>> callback);
    }

    /// <summary>Drives the registered store for the game's listener, as Unity IAP's controller does.</summary>
    internal sealed class StoreController : IStoreController, IExtensionProvider, IStoreCallback
    {
        readonly IStoreListener m_Listener;
        readonly PurchasingBinder m_Binder;
        readonly NoStoreExtensions m_Defaults = new NoStoreExtensions();
        readonly ProductCollection m_Products;
        bool m_Initialized;
        Action m_FetchSuccess;
        Action<InitializationFailureReason> m_FetchFail;

        internal StoreController(IStoreListener listener, ConfigurationBuilder builder)
        {
            m_Listener = listener;
            m_Binder = builder.Binder;
            m_Products = new ProductCollection(builder.products.Select(d => new Product(d, null)));
        }

        internal void Start()
        {
            m_Binder.Store.Initialize(this);
            m_Binder.Store.RetrieveProducts(new ReadOnlyCollection<ProductDefinition>(m_Products.all.Select(p => p.definition).ToList()));
        }

        public ProductCollection products => m_Products;
        /// <summary>
        /// Stored but never read here: there is no transaction log, so nothing skips an already
        /// processed transaction as Unity IAP's log does.
        /// </summary>
        public bool useTransactionLog { get; set; }

        public T GetExtension<T>() where T : IStoreExtension
        {
            T e = m_Binder.GetExtension<T>();
            if (e != null) return e;
            // Unity IAP throws when no module bound the requested extension type; here the
            // no-store object answers for the Apple, transaction history and Google Play
            // interfaces, and any other type gives default.
            return m_Defaults is T d ? d : default;
        }

        public void InitiatePurchase(Product product) => InitiatePurchase(product, "");
        public void InitiatePurchase(string productId) => InitiatePurchase(productId, "");
        public void InitiatePurchase(string productId, string payload)
        {
            Product p = m_Products.WithID(productId);
            if (p == null)
            {
                OnPurchaseFailed(new PurchaseFailureDescription(productId, PurchaseFailureReason.ProductUnavailable, "No product has id " + productId));
                return;
            }
            InitiatePurchase(p, payload);
        }
        /// <summary>
        /// There is no purchase-in-progress check here, so a second purchase can start before the
        /// first reports back; Unity IAP fails it with ExistingPurchasePending.
        /// </summary>
        public void InitiatePurchase(Product product, string payload)
        {
            if (product == null || !product.availableToPurchase)
            {
                OnPurchaseFailed(new PurchaseFailureDescription(product?.definition.id ?? "", PurchaseFailureReason.ProductUnavailable, "Unavailable product"));
                return;
            }
            m_Binder.Store.Purchase(product.definition, payload);
        }

        public void FetchAdditionalProducts(HashSet<ProductDefinition> additionalProducts, Action successCallback, Action<InitializationFailureReason> failCallback)
        {
            foreach (ProductDefinition d in additionalProducts)
            {
                if (m_Products.WithID(d.id) == null) m_Products.Add(new Product(d, null));
            }
            m_FetchSuccess = successCallback;
            m_FetchFail = failCallback;
            m_Binder.Store.RetrieveProducts(new ReadOnlyCollection<ProductDefinition>(additionalProducts.ToList()));
        }

        public void ConfirmPendingPurchase(Product product)
        {
            if (product == null) return;
            m_Binder.Store.FinishTransaction(product.definition, product.transactionID);
        }

        // ---- IStoreCallback: what the store reports ----

        public void OnSetupFailed(InitializationFailureReason reason) => OnSetupFailed(reason, null);
        public void OnSetupFailed(InitializationFailureReason reason, string message)
        {
            if (m_Initialized)
            {
                Action<InitializationFailureReason> fail = m_FetchFail;
                m_FetchFail = null;
                m_FetchSuccess = null;
                fail?.Invoke(reason);
                return;
            }
            if (message != null) m_Listener.OnInitializeFailed(reason, message);
            else m_Listener.OnInitializeFailed(reason);
        }

        public void OnProductsRetrieved(List<ProductDescription> products)
        {
            foreach (ProductDescription d in products)
            {
                Product p = m_Products.WithStoreSpecificID(d.storeSpecificId) ?? m_Products.WithID(d.storeSpecificId);
                if (p == null) continue;
                p.metadata = d.metadata;
                p.availableToPurchase = true;
                if (!string.IsNullOrEmpty(d.receipt)) p.receipt = d.receipt;
                if (!string.IsNullOrEmpty(d.transactionId)) p.transactionID = d.transactionId;
            }
            if (!m_Initialized)
            {
                m_Initialized = true;
                if (!m_Products.all.Any(p => p.availableToPurchase)) m_Listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                else m_Listener.OnInitialized(this, this);
                return;
            }
            Action success = m_FetchSuccess;
            m_FetchSuccess = null;
            m_FetchFail = null;
            success?.Invoke();
        }

        public void OnPurchaseSucceeded(string storeSpecificId, string receipt, string transactionIdentifier)
        {
            Product p = m_Products.WithStoreSpecificID(storeSpecificId);
            // A success for an id that matches no product is dropped here; Unity IAP still reports
            // it to the listener as a new non-consumable product with empty metadata.
            if (p == null) return;
            p.receipt = receipt;
            p.transactionID = transactionIdentifier;
            if (m_Listener.ProcessPurchase(new PurchaseEventArgs(p)) == PurchaseProcessingResult.Complete)
            {
                m_Binder.Store.FinishTransaction(p.definition, transactionIdentifier);
            }
        }

        /// <summary>
        /// Ignored here; Unity IAP uses this list to update the products' receipts.
        /// </summary>
        public void OnAllPurchasesRetrieved(List<Product> purchasedProducts) { }

        public void OnPurchaseFailed(PurchaseFailureDescription desc)
        {
            m_Defaults.m_LastFailure = desc;
            Product p = m_Products.WithStoreSpecificID(desc.productId) ?? m_Products.WithID(desc.productId);
            if (m_Listener is IDetailedStoreListener detailed) detailed.OnPurchaseFailed(p, desc);
            else m_Listener.OnPurchaseFailed(p, desc.reason);
        }
    }

    public static partial class UnityPurchasing
    {
        /// <summary>Drives the store the game's module registered; with none there is no billing, and initialization fails.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (builder.Binder.Store == null)
            {
                EngineLoop.Post(() => listener.OnInitializeFailed(InitializationFailureReason.PurchasingUnavailable));
                return;
            }
            var controller = new StoreController(listener, builder);
            controller.Start();
        }

        public static void ClearTransactionLog() { }
    }

    public partial class StandardPurchasingModule : AbstractPurchasingModule
    {
        static StandardPurchasingModule s_Instance;

        public static StandardPurchasingModule Instance() => s_Instance ?? (s_Instance = new StandardPurchasingModule());
        /// <summary>
        /// The requested Android store is ignored and the single shared instance is returned, while
        /// Unity IAP uses it to pick the store on Android.
        /// </summary>
        public static StandardPurchasingModule Instance(AppStore androidStore) => Instance();

        /// <summary>
        /// Always NotSpecified here; Unity IAP reports the store it chose for the platform.
        /// </summary>
        public AppStore appStore => AppStore.NotSpecified;
        /// <summary>
        /// Kept but never read: Configure registers no store either way, whereas Unity IAP
        /// registers its fake store when this is true.
        /// </summary>
        public bool useFakeStoreAlways { get; set; }
        public FakeStoreUIMode useFakeStoreUIMode { get; set; }

        /// <summary>Registers no store: there is no platform store here.</summary>
        public override void Configure() { }
    }

    public partial class SubscriptionInfo
    {
        readonly string m_ProductId;

        public SubscriptionInfo(string productId) { m_ProductId = productId; }

        public string getProductId() => m_ProductId;
        public DateTime getPurchaseDate() => DateTime.MinValue;
        public Result isSubscribed() => Result.False;
        public Result isExpired() => Result.True;
        public Result isCancelled() => Result.False;
        public Result isFreeTrial() => Result.False;
        public Result isAutoRenewing() => Result.False;
        public TimeSpan getRemainingTime() => TimeSpan.Zero;
        public Result isIntroductoryPricePeriod() => Result.False;
        public TimeSpan getIntroductoryPricePeriod() => TimeSpan.Zero;
        public string getIntroductoryPrice() => "not available";
        public long getIntroductoryPricePeriodCycles() => 0;
        public DateTime getExpireDate() => DateTime.MinValue;
        public DateTime getCancelDate() => DateTime.MinValue;
        public TimeSpan getFreeTrialPeriod() => TimeSpan.Zero;
        public TimeSpan getSubscriptionPeriod() => TimeSpan.Zero;
        public string getFreeTrialPeriodString() => "";
        public string getSkuDetails() => "";
        public string getSubscriptionInfoJsonString() => "{}";
    }

    /// <summary>Reads a product's subscription from its receipt; with no paid receipt here, the subscription is not active.</summary>
    public partial class SubscriptionManager
    {
        readonly Product m_Product;

        public SubscriptionManager(Product product, string intro_json) { m_Product = product; }
        /// <summary>
        /// The receipt and intro JSON are ignored and no product is kept, so the info carries only
        /// the given id; Unity IAP parses the receipt for the subscription's dates and state.
        /// </summary>
        public SubscriptionManager(string receipt, string id, string intro_json) { m_Product = null; m_Id = id; }
        readonly string m_Id;

        public SubscriptionInfo getSubscriptionInfo() => new SubscriptionInfo(m_Product?.definition.storeSpecificId ?? m_Id);
        /// <summary>
        /// These do nothing and never call the store callbacks, unlike Unity IAP, which calls the
        /// matching store callback.
        /// </summary>
        public void UpdateSubscription(Product newProduct, Product oldProduct, string developerPayload, Action<Product, string> appleStore, Action<string, string> googleStore) { }
        public static void UpdateSubscriptionInGooglePlayStore(Product oldProduct, Product newProduct, Action<string, string> googlePlayUpdateCallback) { }
        public static void UpdateSubscriptionInAppleStore(Product newProduct, string developerPayload, Action<Product, string> appleStoreUpdateCallback) { }
    }
}

namespace UnityEngine.Purchasing.Extension
{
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
        bool useTransactionLog { get; set; }
        void OnSetupFailed(InitializationFailureReason reason);
        void OnSetupFailed(InitializationFailureReason reason, string message);
        void OnProductsRetrieved(List<ProductDescription> products);
        void OnPurchaseSucceeded(string storeSpecificId, string receipt, string transactionIdentifier);
        void OnAllPurchasesRetrieved(List<Product> purchasedProducts);
        void OnPurchaseFailed(PurchaseFailureDescription desc);
    }

    public interface IPurchasingBinder
    {
        void RegisterStore(string name, IStore a);
        void RegisterExtension<T>(T instance) where T : IStoreExtension;
        void RegisterConfiguration<T>(T instance) where T : IStoreConfiguration;
        void SetCatalogProvider(ICatalogProvider provider);
        void SetCatalogProviderFunction(Action<Action<HashSet<ProductDefinition>>> func);
    }

    public interface IPurchasingModule
    {
        void Configure(IPurchasingBinder binder);
    }

    public abstract partial class AbstractPurchasingModule : IPurchasingModule
    {
        protected IPurchasingBinder m_Binder;

        public void Configure(IPurchasingBinder binder)
        {
            m_Binder = binder;
            Configure();
        }

        protected void RegisterStore(string name, IStore a) => m_Binder.RegisterStore(name, a);
        protected void BindExtension<T>(T instance) where T : IStoreExtension => m_Binder.RegisterExtension(instance);
        protected void BindConfiguration<T>(T instance) where T : IStoreConfiguration => m_Binder.RegisterConfiguration(instance);
        public abstract void Configure();
    }

    public partial class ProductDescription
    {
        public ProductDescription(string id, ProductMetadata metadata) : this(id, metadata, null, null) { }
        public ProductDescription(string id, ProductMetadata metadata, string receipt, string transactionId)
        {
            storeSpecificId = id;
            this.metadata = metadata;
            this.receipt = receipt;
            this.transactionId = transactionId;
        }
        public ProductDescription(string id, ProductMetadata metadata, string receipt, string transactionId, ProductType type) : this(id, metadata, receipt, transactionId) { this.type = type; }

        public string storeSpecificId { get; set; }
        public ProductType type { get; }
        public ProductMetadata metadata { get; }
        public string receipt { get; }
        public string transactionId { get; set; }
    }

    public partial class PurchaseFailureDescription
    {
        public PurchaseFailureDescription(string productId, PurchaseFailureReason reason, string message)
        {
            this.productId = productId;
            this.reason = reason;
            this.message = message;
        }

        public string productId { get; }
        public PurchaseFailureReason reason { get; }
        public string message { get; }
    }
}
