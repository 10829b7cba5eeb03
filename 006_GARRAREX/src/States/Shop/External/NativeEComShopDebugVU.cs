/*
 * Debug-panel part of NativeECom that also declares the instance state the other parts share: the
 * cached linked account, the transaction id from the last prepared order, and the shop item cache.
 * The constructor registers the instance with DebugPanel so fields and methods marked Debuggable
 * appear as menu entries, and the finalizer removes it again. The fields hold editable test
 * inputs. The test methods call each web-service endpoint with them and log the request, its
 * headers and sometimes the response data. Other entries push the shop item state or feed deep
 * links to the deep-link service to show the confirmation and failure panels.
 */
using BrunoMikoski.DebugTools;
using Cysharp.Text;
using Brivator;
using GARRAREX;
using GARRAREX.ConfigurationClasses;
using static GARRAREX.Services;
using GARRAREX.WebService;
using GARRAREX.WebService.MockAPI;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace States.Shop.External
{
    public partial class NativeECom
    {
        /// <summary>
        /// Callback signature for receiving an access code; the single public slot below is set by
        /// SetAccessCodeDelegate and fired by SetAccessCode.
        /// </summary>
        public delegate void AccessCodeDelegate(string code);
        public AccessCodeDelegate DidSetAccessCode;
        
        /// <summary>
        /// Item id used by the confirmation panel, item detail and product lookup test entries; it
        /// can be edited from the debug menu.
        /// </summary>
        [DebuggableField] private ulong ItemId = 1342510600;
        [DebuggableField(Path = PATH_API_PROXY + "/Purchase Contract Id")]
        private string PurchaseContractId = "22bba6be-399b-4a26-b6dc-edc646c52212";
        [DebuggableField(Path = PATH_API_PROXY + "/Tender Plan Id")]
        private string TenderPlanId = "8c75e012-3741-4cc9-8b82-ec5cbf803476";
        [DebuggableField(Path = PATH_API_PROXY + "/Payment Id")]
        private string PaymentId = "5b0a8ca3-bbac-47b9-a46f-aa22fsdf222";
        /// <summary>
        /// Transaction id typed in by hand for the place-order test. It is separate from
        /// TransactionId, which only PrepareOrder and the prepare-order test fill in.
        /// </summary>
        [DebuggableField(Path = PATH_API_PROXY + "/TransactionId")]
        private string TransactionIdDebugVu = "";
        [DebuggableField(Path = PATH_API_PROXY + "/AddressId")]
        private string AddressId = "478968a2-2832-4f52-9a2d-8dc5bd03760f";
        [DebuggableField(Path = PATH_API_PROXY + "/AuthCode")]
        string AuthCode = "";

        /// <summary>
        /// Last valid account from GetAccount; it is null until a lookup succeeds and becomes null
        /// again after a successful unlink.
        /// </summary>
        NativeEComAccount? LinkedAccount;
        /// <summary>
        /// Transaction id from the last prepared order's response header; PlaceOrder sends nothing
        /// to the server while it is null.
        /// </summary>
        string TransactionId;
        /// <summary>
        /// Shop items keyed by ItemId, read by BuildShopItemListFromCache and written by
        /// CacheNativeEComShopItems.
        /// </summary>
        Dictionary<ulong, NativeEComShopItem> Cache = new Dictionary<ulong, NativeEComShopItem>();
        public NativeECom()
        {
            DebugPanel.RegisterDebuggable(this);
        }
        /// <summary>
        /// Unregisters from the debug panel when the object is collected, mirroring the
        /// registration in the constructor.
        /// </summary>
        ~NativeECom()
        {
            DebugPanel.UnregisterDebuggable(this);
        }
        /// <summary>
        /// Registers mock handlers with WebServices for account lookup, linking, unlinking, prepare
        /// order, set shipping address and place order; product lookup gets no mock here.
        /// </summary>
        void RegisterMockEndpoints() {
            WebServices.RegisterMockAPIFunction(new NativeEComAccountLookupMockEndpoint());
            WebServices.RegisterMockAPIFunction(new NativeEComAccountLinkingMockEndpoint());
            WebServices.RegisterMockAPIFunction(new NativeEComAccountUnlinkingMockEndpoint());

            WebServices.RegisterMockAPIFunction(new NativeEComPrepareOrderMockEndpoint());

            WebServices.RegisterMockAPIFunction(new NativeEComSetShippingAddressMockEndpoint());
            WebServices.RegisterMockAPIFunction(new NativeEComPlaceOrderMockEndpoint());
        }

        [DebuggableMethod(Path = DEBUGGABLE_PATH_CONFIRM)]
        void ShowNativeEComConfirmationPanel() {
            // Setting the URL and then processing it routes through the same deep-link handling
            // that a real post-checkout link would use.
            DeepLinkingService.DeepLinkURL = ZString.Format(NativeEComConfirmAndExitDeepLink, ItemId);
            DeepLinkingService.ProcessDeepLink();
        }
        public void ShowNativeEComConfirmationPanel(ulong itemId) {
            DeepLinkingService.DeepLinkURL = ZString.Format(NativeEComConfirmAndExitDeepLink, itemId);
            DeepLinkingService.ProcessDeepLink();
        }

        [DebuggableMethod(Path = DEBUGGABLE_PATH_FAIL)]
        void ShowNativeEComFailedPanel() {
            DeepLinkingService.DeepLinkURL = NativeEComFailAndExitDeepLink;
            DeepLinkingService.ProcessDeepLink();
        }

        [DebuggableMethod(Path = "Show Item Detail Panel")]
        void ShowNativeEComItemDetailPanel() {
            State_NativeEComShop.PushStateData pushData = new State_NativeEComShop.PushStateData() { ItemID = ItemId };
            Services.GameStateManager.Push<State_NativeEComShop>(pushData);
        }

        [DebuggableMethod(Path = "Show Item with no variations")]
        void ShowNativeEComItemDetailPanelNoVariation() {
            State_NativeEComShop.PushStateData pushData = new State_NativeEComShop.PushStateData() { ItemID = 951334506 };
            Services.GameStateManager.Push<State_NativeEComShop>(pushData);
        }

        [DebuggableMethod(Path = "Show Item with just colour variation")]
        void ShowNativeEComItemDetailPanelColourVariation() {
            State_NativeEComShop.PushStateData pushData = new State_NativeEComShop.PushStateData() { ItemID = 881358322 };
            Services.GameStateManager.Push<State_NativeEComShop>(pushData);
        }

        [DebuggableMethod(Path = DEBUGGABLE_PATH_API_ACCOUNT_DETAILS)]
        async void TestAccountDetailsProxy()
        {
            var response = await WebServices.NativeEComAccountLookupAsync();
            LogService.Log(response.ToString());
        }

        [DebuggableMethod(Path = DEBUGGABLE_PATH_API_PREPARE_ORDER)]
        async void TestPrepareOrderProxy() {
            // The offer id and item id are fixed test inputs; unlike the other tests, this one
            // also logs the response data.
            IWebRequest request = await WebServices.NativeEComPrepareOrderAsync("85DE03EB145B4BC0958C7B88A11C8BFB", 128373126, 1);

            LogService.Log(request.ToString());
            // The cast yields null for any IWebRequest that is not a WebRequest, and in that case
            // null is logged instead of headers.
            LogService.Log((request as WebRequest)?.HTTPRequest.DumpHeaders());
            LogService.Log(JsonConvert.SerializeObject(request.ResponseData));
            
            // The dictionary indexer throws KeyNotFoundException when the response lacks the
            // header. On success the first value is stored in TransactionId, the same field
            // PlaceOrder needs.
            Dictionary<string, List<string>> dict = request.ResponseHeaders;
            TransactionId = dict[WebServices.NativeEComAvakinTransactionIdHeader].First();
            LogService.Log(ZString.Format("TransactionID:{0}", TransactionId));
        }

        [DebuggableMethod(Path = DEBUGGABLE_PATH_API_PLACE_ORDER)]
        async void TestPlaceOrderProxy() {
            // Sends TransactionIdDebugVu rather than TransactionId, so that menu value must be
            // filled in first. It also passes a sixth string argument that PlaceOrder does not
            // pass.
            IWebRequest request = await WebServices.NativeEComPlaceOrderAsync(PurchaseContractId, TenderPlanId, PaymentId, "37YLE348ENQY2JY5", TransactionIdDebugVu, "CREDITCARD");
            LogService.Log(request.ToString());
            LogService.Log((request as WebRequest)?.HTTPRequest.DumpHeaders());
        }

        [DebuggableMethod(Path = DEBUGGABLE_PATH_API_SET_SHIPPING_ADDRESS)]
        async void TestSetShippingAddressProxy()
        {
            IWebRequest request = await WebServices.NativeEComSetShippingAddressAsync(PurchaseContractId, AddressId);
            LogService.Log(request.ToString());
            LogService.Log((request as WebRequest)?.HTTPRequest.DumpHeaders());
        }

        [DebuggableMethod(Path = DEBUGGABLE_PATH_API_PRODUCTLOOKUP)]
        async void TestProductLookupProxy()
        {
            IWebRequest request = await WebServices.NativeEComProductLookupAsync(new ulong[] { this.ItemId });
            LogService.Log(request.ToString());
            LogService.Log((request as WebRequest)?.HTTPRequest.DumpHeaders());
        }

        [DebuggableMethod(Path = DEBUGGABLE_PATH_API_POST_INVALID)]
        async void TestPostInvalidProxy()
        {
            var response = await WebServices.NativeEComInvalidEndpointAsync(eHTTPMethod.POST);
            LogService.Log(response.ToString());
        }

        [DebuggableMethod(Path = DEBUGGABLE_PATH_API_GET_INVALID)]
        async void TestGetInvalidProxy()
        {
            var response = await WebServices.NativeEComInvalidEndpointAsync(eHTTPMethod.GET);
            LogService.Log(response.ToString());
        }

        [DebuggableMethod(Path = DEBUGGABLE_PATH_API_LINK_ACCOUNTS)]
        async void TestLinkAccounts() {
            IWebRequest request = await WebServices.NativeEComAccountLinkAsync(AuthCode);

            LogService.Log(request.ToString());
            LogService.Log((request as WebRequest)?.HTTPRequest.DumpHeaders());
        }

        [DebuggableMethod(Path = DEBUGGABLE_PATH_API_ACCOUNT_UNLINK)]
        async void TestUnlinkaccount() {
            IWebRequest request = await WebServices.NativeEComAccountUnlinkAsync();

            LogService.Log(request.ToString());
            LogService.Log((request as WebRequest)?.HTTPRequest.DumpHeaders());
        }
        [DebuggableMethod(Path = DEBUGGABLE_PATH_API_ACCOUNT_SIGN_IN)]
        void TestNativeEComSignIn() {
            // Opens the same account-linking URL as the staging entry below; which service it
            // reaches depends only on the restricted config entry.
            OpenNativeEComAccountLinkingURL();
        }
        [DebuggableMethod(Path = PATH_API_PROXY + "/Unlink")]
        async void TestUnlink() {
            IWebRequest request = await WebServices.NativeEComAccountUnlinkAsync();

            LogService.Log(request.ToString());
            LogService.Log((request as WebRequest)?.HTTPRequest.DumpHeaders());
        }
        [DebuggableMethod(Path = DEBUGGABLE_PATH_API_ACCOUNT_STAGING_SIGN_IN)]
        void TestNativeEComStagingSignIn() {
            OpenNativeEComAccountLinkingURL();
        }
        [DebuggableMethod(Path = DEBUGGABLE_PATH_API_ACCOUNT_LINKED)]
        async void TestNativeEComAccountStatus() {
            // Logs the raw request only; CheckAccountLinkedStatus is the path that interprets the
            // linked flag.
            IWebRequest request = await WebServices.NativeEComCheckAccountLinkStatusAsnyc();

            LogService.Log(request.ToString());
            LogService.Log((request as WebRequest)?.HTTPRequest.DumpHeaders());
        }
    }
}
