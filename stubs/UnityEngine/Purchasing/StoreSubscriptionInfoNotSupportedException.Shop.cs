// Stand-in for Unity IAP's StoreSubscriptionInfoNotSupportedException (UnityEngine.Purchasing): thrown where a store keeps no subscription info.
using System;

namespace UnityEngine.Purchasing
{
    public partial class StoreSubscriptionInfoNotSupportedException : Exception
    {
        public StoreSubscriptionInfoNotSupportedException(string message) : base(message)
        {
        }
    }
}
