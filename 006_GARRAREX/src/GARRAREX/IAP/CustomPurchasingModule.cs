/*
 * Purchasing module that registers one custom store with the binder under that store's Title.
 */
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;

namespace GARRAREX.IAP
{
    public class CustomPurchasingModule : UnityEngine.Purchasing.Extension.IPurchasingModule
    {
        private CustomStore m_customStore;
        private StandardPurchasingModule m_standardModule;

        /// <summary>
        /// The argument must be a CustomStore: otherwise the cast leaves the field null and
        /// Configure then dereferences it.
        /// </summary>
        public CustomPurchasingModule(IStore customStore)
        {
            m_customStore = customStore as CustomStore;
        }

        public virtual void Configure(IPurchasingBinder binder)
        {
            binder.RegisterStore(m_customStore.Title, m_customStore);
        }
    }
}
