/*
 * Opens the shop's external web pages in the system browser and defines the deep-link templates
 * and debug-menu paths that the other parts of this partial class use. Every opener reads
 * NativeEComConfig.GetRestrictedEntry() on each call. It quietly does nothing when that entry or
 * the URL it needs is missing or empty, so callers get no signal that nothing was opened. The
 * account-linking page is the only one built from several config fields. The external shop page is
 * filled in with an item id, and the rest open a stored URL unchanged.
 */
using BrunoMikoski.DebugTools;
using Cysharp.Text;
using Brivator;
using GARRAREX;
using GARRAREX.ConfigurationClasses;
using GARRAREX.WebService;
using Newtonsoft.Json;
using System;
using System.Linq;
using UnityEngine;

namespace States.Shop.External
{
    [DebuggableClass(Path = DEBUGGABLE_PATH)]
    [ServiceImplementation]
    public partial class NativeECom
    {
        #region static defines
        /// <summary>
        /// Template handed to the deep-link service after a successful checkout; {0} receives the
        /// item id, so item 42 makes the query end in itemIds=42.
        /// </summary>
        const string NativeEComConfirmAndExitDeepLink = "avakinlife://checkoutPaymentNotify?event=close&outcome=SUCCESS&source=nativeecom&itemIds={0}";
        /// <summary>
        /// The failure counterpart has no placeholder and is passed to the deep-link service
        /// unchanged.
        /// </summary>
        const string NativeEComFailAndExitDeepLink = "avakinlife://checkoutPaymentNotify?event=close&outcome=FAIL&source=nativeecom";

        //for debug menu;
        const string DEBUGGABLE_PATH = "NativeECom";
        const string DEBUGGABLE_PATH_CONFIRM = "Show Order Confirmation Panel";
        const string DEBUGGABLE_PATH_FAIL = "Show Order Failed Panel";
        const string PATH_API_PROXY = "API Proxy";
        /// <summary>
        /// Concatenation yields paths such as "API Proxy/Account Details", which groups all the API
        /// test entries under one debug-menu node.
        /// </summary>
        const string DEBUGGABLE_PATH_API_ACCOUNT_DETAILS = PATH_API_PROXY + "/Account Details";
        const string DEBUGGABLE_PATH_API_PREPARE_ORDER = PATH_API_PROXY + "/Prepare Order";
        const string DEBUGGABLE_PATH_API_PLACE_ORDER = PATH_API_PROXY + "/Place Order";
        const string DEBUGGABLE_PATH_API_SET_SHIPPING_ADDRESS = PATH_API_PROXY + "/Set Shipping Address";
        const string DEBUGGABLE_PATH_API_PRODUCTLOOKUP = PATH_API_PROXY + "/Product Lookup";
        const string DEBUGGABLE_PATH_API_POST_INVALID = PATH_API_PROXY + "/PostInvalid Endpoint";
        const string DEBUGGABLE_PATH_API_GET_INVALID = PATH_API_PROXY + "/Get Invalid Endpoint";
        const string DEBUGGABLE_PATH_API_LINK_ACCOUNTS = PATH_API_PROXY + "/Link Accounts";
        const string DEBUGGABLE_PATH_API_ACCOUNT_UNLINK = PATH_API_PROXY + "/Unlink Account";
        const string DEBUGGABLE_PATH_API_ACCOUNT_SIGN_IN = PATH_API_PROXY + "/Sign in to NativeECom";
        const string DEBUGGABLE_PATH_API_ACCOUNT_STAGING_SIGN_IN = PATH_API_PROXY + "/Sign in to NativeECom Staging";
        const string DEBUGGABLE_PATH_API_ACCOUNT_LINKED = PATH_API_PROXY + "/Check NativeECom Account Status";
        #endregion static defines

        #region popups

        public static void OpenNativeEComAccountLinkingURL() {
            var config = NativeEComConfig.GetRestrictedEntry();
            // Both BaseURL and ConfigURL must be non-empty; if either is missing, nothing is
            // opened.
            if (config != null && !string.IsNullOrEmpty(config.BaseURL) && !string.IsNullOrEmpty(config.ConfigURL))
            {
                // With BaseURL B and ConfigURL C this opens B/C&nonce= followed by a new GUID. The
                // nonce is joined with '&', so ConfigURL is expected to already carry a query
                // string, and the fresh GUID makes each opened URL distinct.
                Application.OpenURL(ZString.Format<string, string, Guid>("{0}/{1}&nonce={2}",
                    config.BaseURL,
                    config.ConfigURL,
                    Guid.NewGuid()));
            }
        }

        /// <summary>
        /// This and the other single-URL openers open their configured address exactly as stored,
        /// with no parameters added.
        /// </summary>
        public static void OpenNativeEComDeliveryAddressesURL() {
            var config = NativeEComConfig.GetRestrictedEntry();
            if (config != null && !string.IsNullOrEmpty(config.DeliveryAddressURL))
            {
                Application.OpenURL(config.DeliveryAddressURL);
            }
        }

        public static void OpenNativeEComWalletURL() {
            var config = NativeEComConfig.GetRestrictedEntry();
            if (config != null && !string.IsNullOrEmpty(config.WalletURL))
            {
                Application.OpenURL(config.WalletURL);
            }
        }

        public static void OpenNativeEComOrderURL() {
            var config = NativeEComConfig.GetRestrictedEntry();
            if (config != null && !string.IsNullOrEmpty(config.OrderURL))
            {
                Application.OpenURL(config.OrderURL);
            }
        }

        public static void OpenNativeEComExternalShopURL(ulong selectedItemId) {
            var config = NativeEComConfig.GetRestrictedEntry();
            if(config == null || string.IsNullOrEmpty(config.ExternalShopURL))
            {
                return;
            }

            try
            {
                // ExternalShopURL is a format string whose {0} receives the item id. A template
                // with a malformed placeholder throws during formatting, which the catch turns
                // into a logged error instead of an exception for the caller.
                Application.OpenURL(ZString.Format(config.ExternalShopURL, selectedItemId));
            }
            catch (Exception e)
            {
                LogService.LogError("Error: unable to open External Shop URL: {0}", e.Message);
            }
        }

        public static void OpenNativeEComPrivacyPolicy()
        {
            var config = NativeEComConfig.GetRestrictedEntry();
            if (config != null && !string.IsNullOrEmpty(config.PrivacyPolicyURL))
            {
                Application.OpenURL(config.PrivacyPolicyURL);
            }
        }

        public static void OpenNativeEComCollectionPolicy()
        {
            var config = NativeEComConfig.GetRestrictedEntry();
            if (config != null && !string.IsNullOrEmpty(config.CollectionPolicyURL))
            {
                Application.OpenURL(config.CollectionPolicyURL);
            }
        }
        #endregion popups
    }
}
