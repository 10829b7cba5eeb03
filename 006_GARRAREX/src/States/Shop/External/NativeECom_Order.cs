/*
 * Drives the order steps of checkout against the web service and shares TransactionId with the
 * rest of the class. PrepareOrder must come first: it takes the transaction id from a response
 * header and stores it, and PlaceOrder sends nothing while that id is null. SetShippingAddress and
 * PrepareOrder parse the "payload" into a NativeEComOrder and show a failure popup whenever no
 * valid order comes back. PlaceOrder returns the HTTP status together with either the new order id
 * or a comma-separated list of error codes.
 */
using Cysharp.Text;
using Brivator;
using GARRAREX;
using GARRAREX.WebService;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace States.Shop.External
{
    public partial class NativeECom
    {
        #region methods
        /// <summary>
        /// At most one failure popup is shown: the first check covers a non-200 status, and the
        /// second covers a 200 whose payload did not give a valid order.
        /// </summary>
        public async Task<NativeEComOrder?> SetShippingAddress(string orderContractId,string shippingAddressId) {
            IWebRequest result = await WebServices.NativeEComSetShippingAddressAsync(orderContractId, shippingAddressId);
            NativeEComOrder? returnVal = null;
            if(result.StatusCode == 200)
            {
                returnVal = ParseNativeEComOrder(result);
            }
            else
            {
                ShowUpdateShippingAddressFailedPopup();
            }

            if (result.StatusCode == 200 && !returnVal.HasValue)
            {
                ShowUpdateShippingAddressFailedPopup();
            }

            return returnVal;
        }

        public void ShowUpdateShippingAddressFailedPopup() {
            string title = Localisation.GetText("NativeEComOrder_UpdateShippingAddressFailed_Title");
            string body = Localisation.GetText("NativeEComOrder_UpdateShippingAddressFailed_Body");
            ShowNativeEComPopup(PopupDataFactory.eButtonType.OK, title, body, null, null, true, ePopupSize.Small);
        }

        public async Task<NativeEComOrder?> PrepareOrder(string offerId, ulong itemId, int quantity = 1) {
            IWebRequest result = await WebServices.NativeEComPrepareOrderAsync(offerId, itemId, quantity);
            NativeEComOrder? returnVal = null;
            if(result.StatusCode == 200)
            {
                // The order is accepted only when the transaction-id header is present with at
                // least one value. A 200 without the header leaves the result null and falls into
                // the failure popup below.
                if (result.ResponseHeaders.ContainsKey(WebServices.NativeEComAvakinTransactionIdHeader) &&
                            result.ResponseHeaders[WebServices.NativeEComAvakinTransactionIdHeader].Count >= 1)
                {
                    var maybeOrder = ParseNativeEComOrder(result);
                    returnVal = maybeOrder;
                    // Overwrites any earlier id, so PlaceOrder uses the id from the latest
                    // successful preparation.
                    TransactionId = result.ResponseHeaders[WebServices.NativeEComAvakinTransactionIdHeader][0];
                }
            }
            else
            {
                ShowPrepareOrderFailedPopup();
            }

            if (result.StatusCode == 200 && !returnVal.HasValue)
            {
                ShowPrepareOrderFailedPopup();
            }

            return returnVal;
        }

        static void ShowPrepareOrderFailedPopup() {
            string title = Localisation.GetText("NativeEComOrder_PrepareOrderFailed_Title");
            string body = Localisation.GetText("NativeEComOrder_PrepareOrderFailed_Body");
            ShowNativeEComPopup(PopupDataFactory.eButtonType.OK, title, body, null, null, true, ePopupSize.Small);
        }

        /// <summary>
        /// Round-trips the "payload" entry through JSON into the typed order. An invalid order
        /// gives null, and so does any exception while reading or converting it, after the
        /// exception is written to the console.
        /// </summary>
        NativeEComOrder? ParseNativeEComOrder(IWebRequest request)
        {
            try
            {
                var order = JsonConvert.DeserializeObject<NativeEComOrder>(JsonConvert.SerializeObject(request.ResponseData["payload"]));
                return order.IsValid() ? new NativeEComOrder?(order) : (NativeEComOrder?)null;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return (NativeEComOrder?)null;
            }
        }

        /// <summary>
        /// Without a prepared TransactionId, no request is made and (-1, "") is returned. Statuses
        /// 200 and 206 count as success and return the order id when the payload holds a string
        /// orderId, otherwise an empty string. Other statuses return the error codes from
        /// ParseErrorCodes, which may be null.
        /// </summary>
        public async Task<(int, string)> PlaceOrder(string contractId, string tenderPlanId, string paymentId, string avakinRewardItemId) {
            string returnData = "";
            int httpStatus = -1;
            if (TransactionId != null)
            {
                var request = await WebServices.NativeEComPlaceOrderAsync(contractId, tenderPlanId, paymentId, avakinRewardItemId, TransactionId);
                httpStatus = request.StatusCode;
                if (httpStatus == 200 || httpStatus == 206)
                {
                    try
                    {
                        if (request.ResponseData["payload"] is Dictionary<string, object> payload)
                        {
                            if (payload.TryGetValue("orderId", out var value))
                            {
                                returnData = value as string;
                            }
                        }
                        // When the partial-content reason header is present, its first value is
                        // logged as an error; the returned result is unchanged.
                        if (request.ResponseHeaders.ContainsKey(WebServices.AvakinPartialContentReasonHeader) &&
                            request.ResponseHeaders[WebServices.AvakinPartialContentReasonHeader].Count >= 1)
                        {
                            string partialContent = request.ResponseHeaders[WebServices.AvakinPartialContentReasonHeader][0];
                            LogService.LogError(ZString.Format<string>("X-Norravik-PartialContent-Reason set: {0}", partialContent));
                        }
                    }
                    catch (Exception e)
                    {
                        LogService.Log(ZString.Format<string>("Exception Caught Placing NativeECom Order {0}", e.Message));
                        // Rethrows after logging, so a malformed success response reaches the
                        // caller as an exception rather than as a status.
                        throw;
                    }
                }
                else
                {
                    returnData = ParseErrorCodes(request);
                }
            }

            return (httpStatus, returnData);
        }
        /// <summary>
        /// Collects the "code" of each error object and logs each "message"; for example, errors
        /// with codes A and B give "A,B". An "errors" entry that is not an array of dictionaries
        /// gives an empty string, and any exception gives null.
        /// </summary>
        string ParseErrorCodes(IWebRequest request)
        {
            try
            {
                var codes = new List<string>(2);
                if (request.ResponseData["errors"] is Dictionary<string, object>[] errorResponse)
                {
                    foreach (var c in errorResponse)
                    {
                        if (c.TryGetValue("message", out var value))
                        {
                            LogService.LogError(value as string);
                        }

                        if (c.TryGetValue("code", out value))
                        {
                            codes.Add(value as string);
                        }
                    }
                }

                return string.Join(",", codes.ToArray());
            }
            catch (Exception e)
            {
                LogService.Log(ZString.Format<string>("Exception Caught Handling NativeECom Order Error {0}", e.Message));
                return null;
            }
        }
        #endregion methods
    }
}
