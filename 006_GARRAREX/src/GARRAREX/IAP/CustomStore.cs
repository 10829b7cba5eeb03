/*
 * Base IStore for the custom stores. Subclasses set Title and UseStandardModule in their
 * constructors, and CustomPurchasingModule registers the instance under Title. Initialize keeps
 * the callback in StoreCallback for subclasses to use. The other store calls do nothing here, so
 * products are neither retrieved, purchased nor finished unless a subclass overrides them.
 */
using System.Collections.ObjectModel;
using UnityEngine.Purchasing;
using IStore = UnityEngine.Purchasing.Extension.IStore;
using IStoreCallback = UnityEngine.Purchasing.Extension.IStoreCallback;

namespace GARRAREX.IAP
{
    public class CustomStore : IStore
    {
        protected IStoreCallback StoreCallback;
        public bool UseStandardModule { get; protected set; }
        public string Title { get; protected set; }

        public virtual void Configure(ConfigurationBuilder builder, StoreFront storeFront)
        {
        }

        public virtual void Initialize(IStoreCallback callback)
        {
            StoreCallback = callback;
        }

        public virtual void RetrieveProducts(ReadOnlyCollection<ProductDefinition> products)
        {
        }

        public virtual void Purchase(ProductDefinition product, string developerPayload)
        {
        }

        public virtual void FinishTransaction(ProductDefinition product, string transactionId)
        {
        }
    }
}
