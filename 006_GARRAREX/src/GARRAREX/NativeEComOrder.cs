using System.Collections.Generic;
using Newtonsoft.Json;

namespace GARRAREX
{
    /// <summary>
    /// An order prepared on the external shop (the "prepare_order" and "shipping_address" calls'
    /// payload): its contract and tender plan, where it goes, and what it costs.
    /// </summary>
    public struct NativeEComOrder
    {
        public enum VerificationIssues
        {
            None,
            ParsingError,
            NoAddressSet
        }

        /// <summary>The order's totals.</summary>
        public class OrderTotals
        {
            [JsonProperty("subTotal")]
            public decimal SubTotal;

            [JsonProperty("shippingTotal")]
            public decimal ShippingTotal;

            [JsonProperty("taxTotal")]
            public decimal TaxTotal;

            [JsonProperty("feesTotal")]
            public decimal FeesTotal;

            [JsonProperty("grandTotal")]
            public decimal GrandTotal;
        }

        /// <summary>One tax or fee of the order.</summary>
        public class OrderCharge
        {
            [JsonProperty("label")]
            public string Label;

            [JsonProperty("value")]
            public decimal Value;
        }

        [JsonProperty("purchaseContractId")]
        public string PurchaseContractId;

        [JsonProperty("tenderPlanId")]
        public string TenderPlanId;

        [JsonProperty("deliveryAddress")]
        public NativeEComDeliveryAddress DeliveryAddress;

        [JsonProperty("totals")]
        public OrderTotals Totals;

        [JsonProperty("taxes")]
        public List<OrderCharge> Taxes;

        [JsonProperty("fees")]
        public List<OrderCharge> Fees;

        public bool IsValid()
        {
            return !string.IsNullOrEmpty(PurchaseContractId) && Totals != null;
        }

        /// <summary>NoAddressSet while the order has no delivery address.</summary>
        public VerificationIssues VerifyOrderDetails()
        {
            if (!IsValid())
            {
                return VerificationIssues.ParsingError;
            }

            return DeliveryAddress == null || string.IsNullOrEmpty(DeliveryAddress.ID) ? VerificationIssues.NoAddressSet : VerificationIssues.None;
        }

        /// <summary>True when the order now goes to the address asked for.</summary>
        public bool ConfirmShippingAddress(string addressId)
        {
            return DeliveryAddress != null && DeliveryAddress.ID == addressId;
        }
    }
}
