/*
 * Manages the linked external shop account and the branded popups used across the checkout flow.
 * GetAccount fetches account details, keeps a valid result in LinkedAccount and reports failures
 * with a popup. LinkedAccountIsValid then answers from that cached value without a request, and
 * UnlinkAccount clears it along with the user's linked flag. HandleNativeEComAccountDetails runs a
 * lookup, checks the account, and for each detected problem offers a popup whose Yes button opens
 * the matching address or wallet page. Popups go either through PopupController.ShowMessage or as
 * a PopupData with a header picture, coloured buttons and a preferred size chosen from ePopupSize.
 */
using Cysharp.Text;
using Brivator;
using GARRAREX;
using GARRAREX.ConfigurationClasses;
using GARRAREX.WebService;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace States.Shop.External
{
    public partial class NativeECom
    {
        #region methods
        /// <summary>
        /// Answers from the cached LinkedAccount only, with no network call. It returns true only
        /// when a value is present and passes IsValid; otherwise it outputs the AccountNotFound
        /// sentinel and returns false.
        /// </summary>
        public bool LinkedAccountIsValid(out NativeEComAccount validNativeEComAccount)
        {
            if (LinkedAccount.HasValue)
            {
                if (LinkedAccount.Value.IsValid())
                {
                    validNativeEComAccount = LinkedAccount.Value;
                    return true;
                }
            }

            validNativeEComAccount = NativeEComAccount.AccountNotFound;
            return false;
        }
        /// <summary>
        /// Returns true only for a 200 response whose data has a "linked" entry that is true; a
        /// missing entry, a false value or any other status gives false.
        /// </summary>
        public async Task<bool> CheckAccountLinkedStatus()
        {
            try {
                IWebRequest request = await WebServices.NativeEComCheckAccountLinkStatusAsnyc();
                if (request.StatusCode == 200)
                {
                    if (request.ResponseData.TryGetValue("linked", out object linked))
                    {
                        // The cast throws when the entry is not a boolean, and the catch below
                        // turns that into a logged error and false.
                        if ((bool)linked)
                        {
                            return true;
                        }
                    }
                }
                else
                {
                    LogService.LogError(ZString.Format<int>("NativeECom CheckAccountLinkedStatus returned {0}", request.StatusCode));
                }
                return false;
            }
            catch (Exception e)
            {
                LogService.LogError(e.ToString());
                return false;
            }
        }

        /// <summary>
        /// Treats 200 and 409 (Conflict) alike as success, and any other status as false.
        /// Exceptions are not caught here, so a failing request propagates to the caller.
        /// LinkedAccount is not refreshed; GetAccount must be called afterwards to cache the
        /// account.
        /// </summary>
        public async Task<bool> LinkAccount(string accessCode)
        {
            IWebRequest request = await WebServices.NativeEComAccountLinkAsync(accessCode);

            return request.StatusCode == 200 || request.StatusCode == 409;
        }

        public async Task<bool> UnlinkAccount()
        {
            IWebRequest request = await WebServices.NativeEComAccountUnlinkAsync();
            // Local state is cleared only after the server confirms with 200; any other status
            // leaves LinkedAccount and the user flag untouched.
            if (request.StatusCode == 200)
            {
                LinkedAccount = null;
                GARRAREX.Services.User.HasLinkedNativeEComAccount = false;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Looks up account details and caches a valid result in LinkedAccount. A non-200 status
        /// and an invalid payload both show the same failure popup and return null, and neither
        /// clears an account cached earlier.
        /// </summary>
        public async Task<NativeEComAccount?> GetAccount() {
            IWebRequest result = await WebServices.NativeEComAccountLookupAsync();
            if (result.StatusCode == 200)
            {
                var maybeAccount = ParseNativeEComAccount(result);
                if(!maybeAccount.HasValue)
                {
                    ShowGetAccountFailedPopup();
                    return null;
                }
                LinkedAccount = maybeAccount;
                return LinkedAccount.Value;
            }
            else
            {
                LogService.Log(ZString.Format("Unable To Get NativeECom Account Details: Returned HTTP Status Code: {0}", result.StatusCode));
                ShowGetAccountFailedPopup();
                return null;
            }
        }

        static void ShowGetAccountFailedPopup() {
            string title = Localisation.GetText("NativeEComAccount_GetAccountFailed_Title");
            string body = Localisation.GetText("NativeEComAccount_GetAccountFailed_Body");
            ShowNativeEComPopup(PopupDataFactory.eButtonType.OK, title, body, null, null, true, ePopupSize.Small);
        }

        /// <summary>
        /// Converts the "payload" entry back to JSON and deserializes it into NativeEComAccount so
        /// the typed struct can be checked; an account failing IsValid yields null. There is no
        /// catch here, so a missing payload or unconvertible JSON throws to the caller of
        /// GetAccount.
        /// </summary>
        NativeEComAccount? ParseNativeEComAccount(IWebRequest request)
        {
            var account = JsonConvert.DeserializeObject<NativeEComAccount>(JsonConvert.SerializeObject(request.ResponseData["payload"]));
            if (account.IsValid()) return account;
            else return null;
        }


        /// <summary>
        /// Fires the registered access-code callback, if any; with none set, the code is dropped.
        /// </summary>
        public void SetAccessCode(string code)
        {
            DidSetAccessCode?.Invoke(code);
        }

        /// <summary>
        /// Replaces any previous callback, since only one is held.
        /// </summary>
        public void SetAccessCodeDelegate(AccessCodeDelegate accessCodeDelegate)
        {
            DidSetAccessCode = accessCodeDelegate;
        }

        /// <summary>
        /// Runs the account lookup through the service instance at GARRAREX.Services.NativeECom, so
        /// that instance's LinkedAccount is the one updated. A null lookup maps to ParsingError
        /// even when the cause was an HTTP failure, and GetAccount has already shown its failure
        /// popup. Any other result is returned after showing the matching issue popup; None shows
        /// nothing.
        /// </summary>
        public async Task<NativeEComAccount.VerificationIssues> HandleNativeEComAccountDetails() {
            var maybeNativeEComAccount = await GARRAREX.Services.NativeECom.GetAccount();
            if(maybeNativeEComAccount.HasValue) {
                var verificationResult = maybeNativeEComAccount.Value.VerifyAccountDetails();
                if(verificationResult != NativeEComAccount.VerificationIssues.None)
                {
                    HandleNativeEComAccountIssues(verificationResult);
                }
                return verificationResult;
            }
            else {
                return NativeEComAccount.VerificationIssues.ParsingError;
            }
        }

        /// <summary>
        /// Maps each verification issue to a No/Yes popup. Both address issues send Yes to the
        /// delivery-addresses page, the credit-card and CVV issues send it to the wallet page, and
        /// No does nothing. Values not listed, including None and ParsingError, show no popup.
        /// </summary>
        static void HandleNativeEComAccountIssues(NativeEComAccount.VerificationIssues nativeecomAccountIssues) {
            switch(nativeecomAccountIssues) {
                case NativeEComAccount.VerificationIssues.NoDefaultAddress: {
                    string title = Localisation.GetText("NativeEComAccount_NoDefaultAddressPopup_Title");
                    string body = Localisation.GetText("NativeEComAccount_NoDefaultAddressPopup_Body");
                    Action cancelDelegate = null;
                    ShowNativeEComPopup(PopupDataFactory.eButtonType.NoYes, title, body, OpenNativeEComDeliveryAddressesURL, cancelDelegate, false, ePopupSize.Medium);
                }
                break;
                case NativeEComAccount.VerificationIssues.NoAddressFound: {
                    string title = Localisation.GetText("NativeEComAccount_NoAddressFoundPopup_Title");
                    string body = Localisation.GetText("NativeEComAccount_NoAddressFoundPopup_Body");
                    Action cancelDelegate = null;
                    ShowNativeEComPopup(PopupDataFactory.eButtonType.NoYes, title, body, OpenNativeEComDeliveryAddressesURL, cancelDelegate, false, ePopupSize.Medium);
                }
                break;
                case NativeEComAccount.VerificationIssues.NoDefaultCreditCard: {
                    string title = Localisation.GetText("NativeEComAccount_NoDefaultCreditCardPopup_Title");
                    string body = Localisation.GetText("NativeEComAccount_NoDefaultCreditCardPopup_Body");
                    Action cancelDelegate = null;
                    ShowNativeEComPopup(PopupDataFactory.eButtonType.NoYes, title, body, OpenNativeEComWalletURL, cancelDelegate, false, ePopupSize.Medium);
                }
                break;
                case NativeEComAccount.VerificationIssues.NoCreditCardFound: {
                    string title = Localisation.GetText("NativeEComAccount_NoCreditCardFoundPopup_Title");
                    string body = Localisation.GetText("NativeEComAccount_NoCreditCardFoundPopup_Body");
                    Action cancelDelegate = null;
                    ShowNativeEComPopup(PopupDataFactory.eButtonType.NoYes, title, body, OpenNativeEComWalletURL, cancelDelegate, false, ePopupSize.Medium);
                }
                break;
                case NativeEComAccount.VerificationIssues.RequiresCVVVerification: {
                    string title = Localisation.GetText("NativeEComAccount_RequiresCVVPopup_Title");
                    string body = Localisation.GetText("NativeEComAccount_RequiresCVVPopup_Body");
                    Action cancelDelegate = null;
                    ShowNativeEComPopup(PopupDataFactory.eButtonType.NoYes, title, body, OpenNativeEComWalletURL, cancelDelegate, false, ePopupSize.Medium);
                }
                break;
                default: break;
            }
        }

        /// <summary>
        /// Builds a popup without showing it. The dismiss button comes first with the decline
        /// style, followed by one confirm-style button per (text, action) pair in list order. A
        /// null or empty buttons list leaves only the dismiss button.
        /// </summary>
        public static PopupData CreateNativeEComPopupData(string message, string dismissButtonText, List<ValueTuple<string, Action>> buttons, ePopupSize size = ePopupSize.Small, List<ValueTuple<string, Action>> hyperlinks = null)
        {
            PopupData data = new PopupData
            {
                TopData = new PopupTopData_Picture
                {
                    ImageSourceType = PopupTopData_Picture.eImageSourceType.Url,
                    Url = "local://Shop/nativeecom_full",
                    ImageColor = Color.white,
                    ImageScale = 1f,
                    ImageSize = new Vector2(350f, 100f),
                },
                BodyData = new PopupBodyData_Message
                {
                    Text = message,
                    Hyperlinks = hyperlinks,
                },
                VisualStyle = PopupData.Style.eTheme.NativeECom,
                AutoDismiss = true
            };

            var bottomButtonData = new PopupBottomData_ColoredButton();
            bottomButtonData.ButtonDataList.Add(new PopupBottomData_ColoredButton.ColoredButtonData(dismissButtonText, PopupBottomData_ColoredButton.ColoredButtonData.eColorPreset.Decline));
            if (buttons != null && buttons.Count > 0)
            {
                foreach (var button in buttons)
                {
                    string text = button.Item1;
                    Action onClick = button.Item2;
                    bottomButtonData.ButtonDataList.Add(new PopupBottomData_ColoredButton.ColoredButtonData(text, PopupBottomData_ColoredButton.ColoredButtonData.eColorPreset.Confirm, onClick));
                }
            }
            data.BottomData = bottomButtonData;

            // Large is 1200x850 and Medium is 1000x750; Small and any other value fall back to
            // 900x570, the same mapping ShowNativeEComPopup uses.
            switch (size)
            {
                case ePopupSize.Large:
                    data.PreferedWidth = 1200;
                    data.PreferedHeight = 850;
                    break;
                case ePopupSize.Medium:
                    data.PreferedWidth = 1000;
                    data.PreferedHeight = 750;
                    break;
                default:
                    data.PreferedWidth = 900;
                    data.PreferedHeight = 570;
                    break;
            }

            return data;
        }

        #region popups
        public enum ePopupSize {
            Large,
            Medium,
            Small
        }
        /// <summary>
        /// With oldStyle set, title, message and actions go to PopupController.ShowMessage and the
        /// method returns. Otherwise a themed PopupData is built from the message, with button
        /// labels from GetButtonTextFromType: actionRight goes on the confirm button and actionLeft
        /// on the decline button.
        /// </summary>
        public static void ShowNativeEComPopup(PopupDataFactory.eButtonType type, string title, string message, Action actionRight = null, Action actionLeft = null, bool oldStyle = false, ePopupSize size = ePopupSize.Small) {
            if (oldStyle) {
                PopupController.ShowMessage(type, title, message, actionRight, actionLeft, false);
                return;
            }
            PopupData data = new PopupData
            {
                TopData = new PopupTopData_Picture
                {
                    ImageSourceType = PopupTopData_Picture.eImageSourceType.Url,
                    Url = "local://Shop/nativeecom_full",
                    ImageColor = Color.white,
                    ImageScale = 1f,
                    ImageSize = new Vector2(350f, 100f),
                },
                BodyData = new PopupBodyData_Message
                {
                    Text = message,
                },
                VisualStyle = PopupData.Style.eTheme.NativeECom,
                AutoDismiss = true
            };

            var bottomButtonData = new PopupBottomData_ColoredButton();
            // The right button is added first; the left one is inserted at index 0 afterwards so
            // it appears before it.
            string buttonText = GetButtonTextFromType(type, true);
            if (!string.IsNullOrEmpty(buttonText))
            {
                bottomButtonData.ButtonDataList.Add(new PopupBottomData_ColoredButton.ColoredButtonData(buttonText, PopupBottomData_ColoredButton.ColoredButtonData.eColorPreset.Confirm, actionRight));
                data.OnDeviceBackPressedEvent = actionRight;
            }

            buttonText = GetButtonTextFromType(type, false);
            if (!string.IsNullOrEmpty(buttonText))
            {
                bottomButtonData.ButtonDataList.Insert(0, new PopupBottomData_ColoredButton.ColoredButtonData(buttonText, PopupBottomData_ColoredButton.ColoredButtonData.eColorPreset.Decline, actionLeft));
                // When both buttons exist, this overwrites the back-press action set above, so
                // device Back acts like the left button. For NoYes, Back runs actionLeft; for OK,
                // it runs actionRight.
                data.OnDeviceBackPressedEvent = actionLeft;
            }
            data.BottomData = bottomButtonData;

            switch (size)
            {
                case ePopupSize.Large:
                    data.PreferedWidth = 1200;
                    data.PreferedHeight = 850;
                    break;
                case ePopupSize.Medium:
                    data.PreferedWidth = 1000;
                    data.PreferedHeight = 750;
                    break;
                default:
                    data.PreferedWidth = 900;
                    data.PreferedHeight = 570;
                    break;
            }

            PopupController.Show(data);
        }
        /// <summary>
        /// Returns the label for the right button when right is true, otherwise for the left.
        /// Labels are fixed English strings, not looked up through Localisation. Single-button
        /// types return empty for the left, and unlisted types return empty for both, which leaves
        /// the popup without buttons.
        /// </summary>
        static string GetButtonTextFromType(PopupDataFactory.eButtonType buttonType, bool right)
        {
            string buttonText;

            switch (buttonType)
            {
                case PopupDataFactory.eButtonType.OK:
                    buttonText = right ? "OK" : string.Empty;
                    break;
                case PopupDataFactory.eButtonType.Confirm:
                    buttonText = right ? "Confirm" : string.Empty;
                    break;
                case PopupDataFactory.eButtonType.Continue:
                    buttonText = right ? "Continue" : string.Empty;
                    break;
                case PopupDataFactory.eButtonType.Done:
                    buttonText = right ? "Done" : string.Empty;
                    break;
                case PopupDataFactory.eButtonType.CancelOK:
                    buttonText = right ? "OK" : "Cancel";
                    break;
                case PopupDataFactory.eButtonType.CancelRetry:
                    buttonText = right ? "Retry" : "Cancel";
                    break;
                case PopupDataFactory.eButtonType.NoYes:
                    buttonText = right ? "Yes" : "No";
                    break;
                case PopupDataFactory.eButtonType.ConnectNowLater:
                    buttonText = right ? "Connect Now" : "Later";
                    break;
                case PopupDataFactory.eButtonType.BackAgree:
                    buttonText = right ? "AGREE" : "BACK";
                    break;
                case PopupDataFactory.eButtonType.BackContinue:
                    buttonText = right ? "CONTINUE" : "BACK";
                    break;
                default:
                    buttonText = string.Empty;
                    break;
            }

            return buttonText;
        }
        #endregion popups
        #endregion methods

    }
}
