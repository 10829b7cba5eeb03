using System.Collections.Generic;
using Newtonsoft.Json;

namespace GARRAREX
{
    /// <summary>
    /// The player's linked external shop account, as the "account" call's payload gives it: the
    /// delivery addresses and the saved payment cards. An order needs a default address and a default
    /// card that needs no CVV check.
    /// </summary>
    public struct NativeEComAccount
    {
        public enum VerificationIssues
        {
            None,
            ParsingError,
            NoAddressFound,
            NoDefaultAddress,
            NoCreditCardFound,
            NoDefaultCreditCard,
            RequiresCVVVerification
        }

        [JsonProperty("accountId")]
        public string AccountId;

        [JsonProperty("addresses")]
        public List<NativeEComDeliveryAddress> Addresses;

        [JsonProperty("payments")]
        public NativeEComPayments Payments;

        /// <summary>The address marked default, or an empty one.</summary>
        [JsonIgnore]
        public NativeEComDeliveryAddress DefaultAddress => Addresses?.Find(x => x.IsDefault) ?? new NativeEComDeliveryAddress();

        /// <summary>The flag to use when no account was found.</summary>
        public static NativeEComAccount AccountNotFound { get; } = new NativeEComAccount { AccountId = string.Empty };

        public bool IsValid()
        {
            return !string.IsNullOrEmpty(AccountId);
        }

        /// <summary>The first thing missing for an order, in the order the checks run, or None.</summary>
        public VerificationIssues VerifyAccountDetails()
        {
            if (!IsValid())
            {
                return VerificationIssues.ParsingError;
            }

            if (Addresses == null || Addresses.Count == 0)
            {
                return VerificationIssues.NoAddressFound;
            }

            if (!Addresses.Exists(x => x.IsDefault))
            {
                return VerificationIssues.NoDefaultAddress;
            }

            List<NativeEComCardInformation> cards = Payments?.CreditCards;
            if (cards == null || cards.Count == 0)
            {
                return VerificationIssues.NoCreditCardFound;
            }

            NativeEComCardInformation defaultCard = cards.Find(x => x.IsDefault);
            if (defaultCard == null)
            {
                return VerificationIssues.NoDefaultCreditCard;
            }

            return defaultCard.ShouldVerifyCVV ? VerificationIssues.RequiresCVVVerification : VerificationIssues.None;
        }
    }

    /// <summary>The payment methods of an external shop account.</summary>
    public class NativeEComPayments
    {
        [JsonProperty("creditCards")]
        public List<NativeEComCardInformation> CreditCards = new List<NativeEComCardInformation>();
    }

    /// <summary>One delivery address of an external shop account.</summary>
    public class NativeEComDeliveryAddress
    {
        [JsonProperty("id")]
        public string ID;

        [JsonProperty("addressLineOne")]
        public string AddressLineOne;

        [JsonProperty("isDefault")]
        public bool IsDefault;
    }

    /// <summary>One saved payment card: only its last four digits and its kind are known here.</summary>
    public class NativeEComCardInformation
    {
        [JsonProperty("id")]
        public string ID;

        [JsonProperty("lastFour")]
        public string LastFour;

        [JsonProperty("cardType")]
        public string CardType;

        [JsonProperty("isDefault")]
        public bool IsDefault;

        /// <summary>The card's security code must be entered again on the shop's site before use.</summary>
        [JsonProperty("shouldVerifyCvv")]
        public bool ShouldVerifyCVV;
    }
}
