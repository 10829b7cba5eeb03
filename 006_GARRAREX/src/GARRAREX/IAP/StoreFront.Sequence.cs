using Cysharp.Threading.Tasks;
using UnityEngine;

namespace GARRAREX.IAP
{
    public partial class StoreFront
    {
        /// <summary>
        /// After a purchase, the special offers that follow it (the next bundle of a sequence) may
        /// have changed what the store sells: the store's offers are fetched again, without a
        /// spinner, before the offers of the response are shown.
        /// </summary>
        public async UniTask BundleSequenceReadyToBeProcessed(string responseText)
        {
            LogService.Log(DebugPage, "BundleSequenceReadyToBeProcessed: refreshing the store after a purchase", Color.yellow);
            if (string.IsNullOrEmpty(responseText))
            {
                return;
            }

            ResetRefresh();
            await RequestStoreFront(false);
        }
    }
}
