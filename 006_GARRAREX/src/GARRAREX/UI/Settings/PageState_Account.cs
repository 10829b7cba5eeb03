/*
 * Builds the account section of the settings scroller: it decides which cells are visible
 * (platform sign-in link and unlink pairs, email, Discord code, marketplace, privacy, logout) and
 * routes each tapped cell key to a handler. OnEnter records the user's linked-account and email
 * state in boolean fields. OnResume compares live user data with that record and reloads the view
 * only when something differs. Both call CheckThirdPartyAccounts, whose asynchronous requests call
 * ReloadAndUpdateView when they return. Linking and unlinking run as callback chains (spinner or
 * confirmation popup, then platform coroutine or server request, then feedback and reload), with
 * m_AccountForgetting carrying the unlink target between steps.
 */
using System;
using System.Collections.Generic;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using GARRAREX.Metrics;
using GARRAREX.UI;
using GARRAREX.Utils;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using Brivator;
using static GARRAREX.Services;
using UnityEngine;

namespace GARRAREX.UI.Settings
{
	public class PageState_Account : PageState_Scroller
	{
		private bool ShowFacebookSettings
		{
			get
			{
				return Application.platform == RuntimePlatform.IPhonePlayer || (Application.platform == RuntimePlatform.Android);
			}
		}

		private bool ShowGooglePlaySettings
		{
			get
			{
				// Hub.AmazonBuild makes the Google Play and Amazon settings mutually exclusive on
				// Android, so only one store's sign-in cells can appear.
				return Application.platform == RuntimePlatform.Android && !Hub.AmazonBuild;
			}
		}

		private bool ShowAmazonSettings
		{
			get
			{
				return Application.platform == RuntimePlatform.Android && Hub.AmazonBuild;
			}
		}
		
		private bool ShowPlanetPlaySettings
		{
			get
			{
				// The configuration is read each time the property is evaluated, and the cell
				// visibility checks evaluate it once per cell.
				Dictionary<string, object> dictVals;
				Services.Configuration.GetValue("PlanetPlaySettings", out dictVals);

				// Returns the "activated" flag. When the dictionary is null or TryGetValueAs
				// fails, it logs and falls through to false, which hides both the connect and
				// unlink cells.
				if (dictVals != null && dictVals.TryGetValueAs("activated", out bool isBeta))
				{
					return isBeta;
				}

				LogService.Log( "PlanetPlay entry not found  ****" );

				return false;
			}
         }
        private bool ShowIOSSettings
		{
			get
			{
				return Application.platform == RuntimePlatform.IPhonePlayer;
			}
		}
		private bool ShowAppleSettings
		{
			get
			{
				// Fixed to false, so the Apple sign-in, Apple unlink and find-Apple-email cells
				// stay hidden whatever AppleID holds.
				return false;
			}
		}
		private bool ShowEmailSettings
		{
			get
			{
                // Constant true, so the change-email, change-password and logout cells depend only
                // on the user's email field or show unconditionally.
                return true;
			}
		}
		private bool ShowSteamSettings
		{
			get
			{
                // Constant true on every platform, so the Steam link and unlink cells depend only
                // on whether SteamID is empty.
                return true;
			}
		}

		bool ShowVaildateEmail
		{
			get
			{
				// Validation is offered only when an address exists and the named challenge is not
				// complete. OnEnter and OnResume store the negation of this in m_EmailValidated.
				return !string.IsNullOrEmpty(Services.User.EmailAddress) && !ChallengeManager.IsChallengeComplete("avakin_validate_account_email");
			}
		}

		static bool ShowManageYourSubscription
		{
			get
			{
                return false;
			}
		}

		static bool ShowManageMyData
		{
			get
			{
                return GDPRDataHandler.IsManageMyDataEnabled();
			}
		}
		
		static bool ShowPrivacySettings
		{
			get
			{
				bool visible = false;

				// Visible as soon as one visible option has a non-null, available setup that is
				// either not subscription-only or belongs to a subscribed user; the loop stops at
				// the first match. With no options it returns false.
				foreach (ConfigurationClasses.PrivacySettings.eSettings privacySetting in ConfigurationClasses.PrivacySettings.GetVisibleOptions)
				{
					ConfigurationClasses.PrivacySetup setting = RestrictedEntries.PrivacySettings.GetSettings(privacySetting);
					if (setting != null && setting.IsAvailable())
					{
						if (!setting.IsSubscriptionOnly || Services.User.IsSubscribed)
						{
							visible = true;
							break;
						}
					}
				}
				return visible;
			}
		}

		protected override void OnEnter()
		{
			// m_DiscordCodeEnabled is set before base.OnEnter runs, so if the base class checks
			// cell visibility during entry, the Discord cells already use the current config
			// value.
			Services.Configuration.GetValue<DiscordCodeDisplayConfig>("DiscordCodeDisplay", out var discordCodeDisplayConfig);
			m_DiscordCodeEnabled = discordCodeDisplayConfig.enabled;
			
			base.OnEnter();
			
			// On players other than Android and iPhone, both sign-in flags keep their previous
			// values (false by default), and OnResume does not compare them there either.
			if (Application.platform == RuntimePlatform.Android)
			{
				m_FacebookSignedIn = !string.IsNullOrEmpty(Services.User.FacebookID);
				m_PlatformSignedIn = Hub.AmazonBuild ? !string.IsNullOrEmpty(Services.User.AmazonID) : !string.IsNullOrEmpty(Services.User.GoogleID);
			}
			else if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
				m_FacebookSignedIn = !string.IsNullOrEmpty(Services.User.FacebookID);
				m_PlatformSignedIn = !string.IsNullOrEmpty(Services.User.iTunesID);
			}

			// These values are the record that OnResume compares against to decide whether a
			// reload is needed.
			m_EmailLinked = !string.IsNullOrEmpty( Services.User.EmailAddress );
			m_EmailValidated = !ShowVaildateEmail;
			CheckThirdPartyAccounts();
		}

		/// <summary>
		/// Handles the status check started by CheckThirdPartyAccounts. "failure" or "pending"
		/// leaves planetPlayAccountStatus empty, so the connect cell shows. Any other status is
		/// stored and the view reloaded, so the unlink cell replaces the connect cell.
		/// </summary>
		private void CheckAccountStatus(IWebRequest request)
		{
			if (request.ResponseStatus == eResponseStatus.Successful)
			{
				request.ResponseData.GetValidEntry("status", out string status);

				LogService.Log( "CheckAccountStatus - ResponseStatus: " + request.ResponseStatus + " Status: " + status);

				if (status.Equals("failure") || status.Equals("pending"))
				{
					planetPlayAccountStatus = "";
				}
				else
				{
					planetPlayAccountStatus = status;
					ReloadAndUpdateView();

				}
			}
			else
			{
				LogService.Log( "CheckAccountLinkedStatus ResponseStatus ***** " + request.ResponseStatus.ToString() );
			}
		}

		/// <summary>
		/// Runs when the page comes back into view, for example after the link-email form. If the
		/// user then has an address while m_EmailLinked is still false, changesMade becomes true,
		/// the fields are updated and the view reloads once, however many fields changed.
		/// </summary>
		protected override void OnResume()
		{
			base.OnResume();
			bool changesMade = false;
			if (m_EmailLinked != !string.IsNullOrEmpty(Services.User.EmailAddress) || m_EmailValidated != !ShowVaildateEmail)
			{
				changesMade = true;
				m_EmailLinked = !string.IsNullOrEmpty(Services.User.EmailAddress);
				m_EmailValidated = !ShowVaildateEmail;
			}
			if (Application.platform == RuntimePlatform.Android)
			{
				// Uses the same store-ID selection as OnEnter; the two must match, or every resume
				// would see a false change.
				if(m_FacebookSignedIn != !string.IsNullOrEmpty(Services.User.FacebookID) || m_PlatformSignedIn != (Hub.AmazonBuild ? !string.IsNullOrEmpty(Services.User.AmazonID) : !string.IsNullOrEmpty(Services.User.GoogleID)))
				{
					changesMade = true;
					m_FacebookSignedIn = !string.IsNullOrEmpty(Services.User.FacebookID);
					m_PlatformSignedIn = Hub.AmazonBuild ? !string.IsNullOrEmpty(Services.User.AmazonID) : !string.IsNullOrEmpty(Services.User.GoogleID);
				}
			}
			else if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
				if(m_FacebookSignedIn != !string.IsNullOrEmpty(Services.User.FacebookID) || m_PlatformSignedIn != !string.IsNullOrEmpty(Services.User.iTunesID))
				{
					changesMade = true;
					m_FacebookSignedIn = !string.IsNullOrEmpty(Services.User.FacebookID);
					m_PlatformSignedIn = !string.IsNullOrEmpty(Services.User.iTunesID);
				}
			}
			if (changesMade)
			{
				ReloadAndUpdateView();
			}

			// Runs on every resume, so the status is cleared and re-requested each time the page
			// returns.
			CheckThirdPartyAccounts();
		}

		/// <summary>
		/// Clears planetPlayAccountStatus before sending the request, so the connect cell is the
		/// one shown until the response arrives. The marketplace status is fetched only when the
		/// unlink button is meant to show and no status has been fetched yet. The continuation
		/// reloads only if the fetch actually left IsStatusFetched true.
		/// </summary>
		private void CheckThirdPartyAccounts()
		{
			if (ShowPlanetPlaySettings)
			{
				planetPlayAccountStatus = "";
				IWebRequest checkPlanetPlayAccount = WebServices.CheckPlanetPlayAccount();
				checkPlanetPlayAccount.OnFinished += CheckAccountStatus;
			}

			if (!Services.UgcMarketplaceController.AccountLinking.ShowUnlinkAccountBtn)
			{
				return;
			}
			if (!Services.UgcMarketplaceController.AccountLinking.IsStatusFetched)
			{
				Services.UgcMarketplaceController.AccountLinking.GetAccountLinkStatus().ContinueWith(_ =>
				{
					if (Services.UgcMarketplaceController.AccountLinking.IsStatusFetched)
					{
						ReloadAndUpdateView();
					}
				});
			}
		}

		/// <summary>
		/// Maps each cell key to a visibility rule. Most link and unlink pairs test the same ID as
		/// empty or non-empty, so when the platform flag is true exactly one cell of the pair
		/// shows. Keys not listed fall through to visible.
		/// </summary>
		protected override bool CheckCellVisibility( string cellKey )
		{
			switch( cellKey )
			{
				case "Settings_FBSignIn":
					// The Facebook sign-in cell is always hidden; only the unlink cell can appear,
					// and only when a FacebookID exists.
					return false;

				case "Settings_UnlinkFB":
					return ShowFacebookSettings && !string.IsNullOrEmpty(Services.User.FacebookID);

				// The show and get Discord cells split on whether DiscordCode is empty, and both
				// are hidden when the config flag is off.
				case "Settings_ShowDiscordCode":
					return m_DiscordCodeEnabled && !string.IsNullOrEmpty(Services.User.DiscordCode);

                case "Settings_GetDiscordCode":
                    return m_DiscordCodeEnabled && string.IsNullOrEmpty(Services.User.DiscordCode);

                case "Settings_SignInGoogle":
					return ShowGooglePlaySettings && string.IsNullOrEmpty(Services.User.GoogleID);

				case "Settings_UnlinkGoogle":
					return ShowGooglePlaySettings && !string.IsNullOrEmpty(Services.User.GoogleID);
				
				case "Settings_AmazonSignIn":
					return ShowAmazonSettings && string.IsNullOrEmpty(Services.User.AmazonID);

				case "Settings_UnlinkAmazon":
					return ShowAmazonSettings && !string.IsNullOrEmpty(Services.User.AmazonID);

				case "Settings_IOSSignIn":
					return ShowIOSSettings && string.IsNullOrEmpty(Services.User.iTunesID);

				case "Settings_UnlinkIOS":
					return ShowIOSSettings && !string.IsNullOrEmpty(Services.User.iTunesID);
				
				case "Settings_AppleSignIn":
					return ShowAppleSettings && string.IsNullOrEmpty(Services.User.AppleID);

				case "Settings_UnlinkApple":
					return ShowAppleSettings && !string.IsNullOrEmpty(Services.User.AppleID);
				
				case "Settings_ConnectToPlanetPlay":
					// This pair keys off planetPlayAccountStatus, which the status callbacks set,
					// rather than a user ID field.
					return ShowPlanetPlaySettings && string.IsNullOrEmpty(planetPlayAccountStatus);

				case "Settings_UnlinkPlanetPlay":
					return ShowPlanetPlaySettings && !string.IsNullOrEmpty(planetPlayAccountStatus);

				case "Settings_UnlinkNativeECom":
					return ConfigurationClasses.NativeEComConfig.IsFeatureEnabled() && Services.User.HasLinkedNativeEComAccount;
				
				case "Settings_SignInSteam":
					return ShowSteamSettings && string.IsNullOrEmpty(Services.User.SteamID);

				case "Settings_UnlinkSteam":
					return ShowSteamSettings && !string.IsNullOrEmpty(Services.User.SteamID);

				case "Settings_UnlinkMarketplace":
					// Uses EnableUnlinkAccountBtn, while CheckThirdPartyAccounts gates its fetch
					// on ShowUnlinkAccountBtn.
					return Services.UgcMarketplaceController.AccountLinking.EnableUnlinkAccountBtn;

				case "Settings_MarketplaceCashout":
					return Services.UgcMarketplaceController.AccountLinking.EnableCashoutBtn;

				case "Settings_FindMyAppleEmail":
					return (ShowAppleSettings) && !string.IsNullOrEmpty(Services.User.AppleID);

				case "Settings_LinkEmail":
					return string.IsNullOrEmpty(Services.User.EmailAddress);
				
				case "Settings_ValidateEmail":
					return ShowVaildateEmail;

				case "Settings_ChangeEmail":
					return ShowEmailSettings && !string.IsNullOrEmpty(Services.User.EmailAddress);

				case "Settings_ChangePassword":
					return ShowEmailSettings && !string.IsNullOrEmpty(Services.User.EmailAddress);

				case "Settings_AgeVerification":
					return AgeVerificationData.ShouldDisplay();

				case "Settings_ManageSubscription":
					return ShowManageYourSubscription;

				case "Settings_ManageMyData":
					// The manage-data and delete-account cells share this flag, and CellCallback
					// sends both to the GDPR page.
					return ShowManageMyData;

				case "Settings_DeleteAccount":
					return ShowManageMyData;

				case "Settings_UserPrivacy":
					return ShowPrivacySettings;

				case "Settings_Logout":
					return ShowEmailSettings;
				
				case "Settings_ConsentManagementPlatform":
					return true;
			}

			return true;
		}

		/// <summary>
		/// Dispatches a tapped cell key to its handler; unlisted keys do nothing. The sign-in and
		/// unlink keys pass the lowercase provider strings that AccountLinkingCallbackAfterCheck
		/// and ForgetAccountCallback switch on.
		/// </summary>
		protected override void CellCallback( string cellKey )
		{
			switch( cellKey )
			{
				case "Settings_GetDiscordCode":
					GetDiscordCodeCallback();
					break;
				
				case "Settings_ShowDiscordCode":
					CopyDiscordCode();
					break;

				case "Settings_SignInGoogle":
					AccountLinkingCallback( "google" );
					break;

				case "Settings_UnlinkGoogle":
					ForgetAccountCallback( "google" );
					break;

				case "Settings_IOSSignIn":
					AccountLinkingCallback( "ios" );
					break;

				case "Settings_UnlinkIOS":
					ForgetAccountCallback( "ios" );
					break;

				case "Settings_AppleSignIn":
					AccountLinkingCallback( "apple" );
					break;

				case "Settings_UnlinkApple":
					ForgetAccountCallback( "apple" );
					break;

				case "Settings_SignInSteam":
					AccountLinkingCallback( "steam" );
					break;

				case "Settings_UnlinkSteam":
					ForgetAccountCallback( "steam" );
					break;

				case "Settings_FindMyAppleEmail":
					ShowFindMyAppleEmailPopup();
					break;

				case "Settings_LinkEmail":
					SetupCreateEmailAccountTab();
					break;

				case "Settings_ChangeEmail":
					SetupChangeEmailTab();
					break;

				case "Settings_ChangePassword":
					SetupChangePasswordTab();
					break;

				case "Settings_ValidateEmail":
					ValidateEmailCallback();
					break;

				case "Settings_AgeVerification":
					OpenAgeVerification();
					break;

				case "Settings_ManageSubscription":
					ManageYourSubscription();
					break;

				case "Settings_ResetFriendCode":
					ResetFriendCode();
					break;

                case "Settings_ConnectToPlanetPlay":
                    LinkPlanetPlayCallback();
                    break;

                case "Settings_UnlinkPlanetPlay":
                    UnLinkPlanetPlayCallback();
					break;

				case "Settings_UnlinkNativeECom":
					ShowNativeEComAccountUnlinkPopup();
					break;

				case "Settings_UnlinkMarketplace":
					ShowMarketplaceAccountUnlinkPopup();
					break;

				case "Settings_MarketplaceCashout":
					MarketplaceCashout();
					break;

				case "Settings_TermsAndConditions":
					ShowTermsAndConditionsCallback();
					break;

				case "Settings_PrivacyPolicy":
					ShowPrivacyPolicyCallback();
					break;

				case "Settings_ConsentManagementPlatform":
					ShowConsentManagementPlatform();
					break;

				case "Settings_ManageMyData":
					ManageMyDataCallback();
					break;

				case "Settings_DeleteAccount":
					DeleteAccountCallback();
					break;

				case "Settings_Logout":
					LogoutCallback();
					break;
					
				case "Settings_ShareableUserCode":
					CopyUserShareableCode();
					break;

				case "Settings_UserPrivacy":
					ShowUserPrivacyCallback();
					break;
			}
		}

		private void CopyUserShareableCode()
		{
			// Uses the same feedback text as CopyDiscordCode after copying to the clipboard.
			UniClipboard.SetText(Services.User.ShareID);
			Services.UIManager.ShowFeedback(Brivator.Localisation.GetText("Shareable_user_code_clipboard"));
		}

		private void ShowUserPrivacyCallback()
		{
			ChangePageState(State_Settings.ePage.PrivacySettings);
		}

		private void AccountLinkingCallback( string val )
		{
            AccountLinkingCallbackAfterCheck(val);
		}

		/// <summary>
		/// Needs Panel because the platform link coroutines are started on it, so without a Panel
		/// it returns before any popup or spinner. The spinner pushed here under
		/// "AttemptLinkExternal" is popped by AccountLinkingCoroutineCallback.
		/// </summary>
		private void AccountLinkingCallbackAfterCheck(string val)
		{
            if (Panel == null)
				return;
			if(!Services.MessageManager.FeatureEnabled)
			{
				Services.MessageManager.DisplayFeatureDisabledPopup();
				return;
			}

			Services.UIManager.PushSpinner( "AttemptLinkExternal" );
			// The state event name and the SettingsLink object both carry the provider string,
			// before the platform flow starts.
			Services.Broadcaster.SendStateEvent("PageState_Account_Linking_"+val);

			new SettingsLink(val).Send();

			switch( val )
			{
				case "google":
					Panel.StartCoroutine( Brivator.GoogleAccess.LinkAccountCoroutine( AccountLinkingCoroutineCallback ) );
					break;

				case "ios":
					Panel.StartCoroutine( iOSAccess.LinkAccountCoroutine(Panel.gameObject, AccountLinkingCoroutineCallback ) );
					break;

				case "apple":
					Panel.StartCoroutine( Services.AppleAccess.LinkAccountCoroutine(Panel.gameObject, AccountLinkingCoroutineCallback ) );
					break;

				case "steam":
					Panel.StartCoroutine(Services.SteamAccess.LinkAccountCoroutine(AccountLinkingCoroutineCallback));
					break;

				default:
					LogService.Log( "AccountLinkingCallback unknown" );
					break;
			}
		}

		/// <summary>
		/// On success the login details go to Hub.LinkExternalAccount, whose reply arrives in
		/// AccountLinkingRequestCallback. On failure a confirm-only popup is shown. The spinner is
		/// popped in both cases, right after the server request is started rather than when it
		/// replies.
		/// </summary>
		private void AccountLinkingCoroutineCallback( bool lSuccess, LoginDetails lLoginDetails )
		{
			if( lSuccess )
			{
				Hub.LinkExternalAccount( lLoginDetails, AccountLinkingRequestCallback );
			}
			else
			{
				PopupController.ShowMessageNew( PopupDataFactory.eButtonType.Confirm, null, Brivator.Localisation.GetText( "FailedLinkExternalAccountMessage" ), null, null, false, false );
			}

			Services.UIManager.PopSpinner( "AttemptLinkExternal" );
		}

		private void AccountLinkingRequestCallback( IWebRequest request )
		{
			// Only a non-null, successful request shows feedback and reloads; any other outcome
			// ends silently here.
			if( request != null && request.ResponseStatus == eResponseStatus.Successful )
			{
				Services.UIManager.ShowFeedback( Brivator.Localisation.GetText( "Feedback_AccountLinked" ) );
				ReloadAndUpdateView();
			}
		}

		/// <summary>
		/// Holds the provider being unlinked between ForgetAccountCallback and either the
		/// confirmation popup or a form's completion callback. It is cleared on cancel, when the
		/// unlink request finishes, or by the default branch of ForgetAccountPopupCallback.
		/// </summary>
		private string m_AccountForgetting = string.Empty;
		
		/// <summary>
		/// Empty means not connected, for cell visibility. It is filled from the "status" entry of
		/// the check responses.
		/// </summary>
		private string planetPlayAccountStatus = "";

		/// <summary>
		/// Counts linked sign-ins: Facebook on any platform plus the current platform's store IDs.
		/// The user reaches the confirmation popup when an email and password both exist or more
		/// than one account is linked; otherwise they are asked to add the missing email first,
		/// then the password. Example: Android (non-Amazon) with only GoogleID and no email gives
		/// numAccounts 1 and hasEmailAddress false, so the email-required popup shows. iPhone with
		/// iTunesID and AppleID gives 2, so it confirms.
		/// </summary>
		private void ForgetAccountCallback( string val )
		{
			if(!Services.MessageManager.FeatureEnabled)
			{
				Services.MessageManager.DisplayFeatureDisabledPopup();
				return;
			}
			m_AccountForgetting = val;
			// Determine how many linked accounts we have
			// We can't unlink the last account if the account doesn't have an email associated, force them to choose one first
			int numAccounts = 0;
			if( !string.IsNullOrEmpty( Services.User.FacebookID ) )	++numAccounts;

			// On players not listed here, only the Facebook ID counts toward numAccounts.
			switch( Application.platform )
			{
				case RuntimePlatform.Android:
					if( Hub.AmazonBuild )
					{
						if( !string.IsNullOrEmpty( Services.User.AmazonID ) )	++numAccounts;
					}
					else
					{
						if( !string.IsNullOrEmpty( Services.User.GoogleID ) )		++numAccounts;
					}
					break;

				case RuntimePlatform.IPhonePlayer:
					if( !string.IsNullOrEmpty( Services.User.iTunesID ) )	++numAccounts;
					if( !string.IsNullOrEmpty( Services.User.AppleID ) )	++numAccounts;
					break;
				case RuntimePlatform.WindowsPlayer:
					if( !string.IsNullOrEmpty( Services.User.SteamID ) )	++numAccounts;
					break;
			}

			LogService.Log( ZString.Format( "Account Total : {0}", numAccounts ) );

			// Do they have an email address?
			bool hasEmailAddress = !string.IsNullOrEmpty( Services.User.EmailAddress );
			bool hasPassword = Services.User.HasPassword;
			
			if( ( hasEmailAddress && hasPassword ) || numAccounts > 1 )
			{
				string msgPath = "";

				// Maps the provider to the localisation key of its confirmation text; an
				// unrecognised provider leaves msgPath empty.
				switch( val )
				{
					case "facebook":
						msgPath = "RemoveFacebook";
						break;
					
					case "google":
						msgPath = "RemoveGoogle";
						break;
					
					case "ios":
						msgPath = "RemoveIOS";
						break;
					
					case "apple":
						msgPath = "RemoveApple";
						break;
					
					case "amazon":
						msgPath = "RemoveAmazon";
						break;
					
					case "steam":
						msgPath = "RemoveSteam";
						break;
				}

				Services.Broadcaster.SendStateEvent("PageState_Account_Unlinking_"+val);
				new SettingsUnlink(val).Send();
				PopupController.ShowMessageNew( PopupDataFactory.eButtonType.CancelOK, 
					null,
					Brivator.Localisation.GetText(msgPath),
					ForgetAccountPopupCallback, 
					null,
					false,
					false );
			}
			else if(!hasEmailAddress)
			{
				// AutoDismiss is off and the popup is kept in m_Popup. The cancel path reaches
				// CancelForgetAccount, which clears the target and calls DismissExistingPopup.
				PopupData popupData = PopupDataFactory.GetMessage(PopupDataFactory.eButtonType.CancelOK,
					null,
					Brivator.Localisation.GetText("EmailRequiredDescription"),
					ForgetAccountAfterLinkEmailPopupCallback, 
					CancelForgetAccount, true);
				popupData.VisualStyle = PopupData.Style.eTheme.White;
				popupData.TopData = null;
				popupData.AutoDismiss = false;
				m_Popup = PopupController.Show( popupData );
			}
			else if(!hasPassword)
			{
				// Reached only when an email exists but no password and at most one account is
				// linked; OK opens the change-password form.
				PopupData popupData = PopupDataFactory.GetMessage(PopupDataFactory.eButtonType.CancelOK,
					null,
					Brivator.Localisation.GetText("PasswordRequiredDescription"),
					ForgetAccountAfterLinkPasswordPopupCallback,
					CancelForgetAccount, true);
				popupData.VisualStyle = PopupData.Style.eTheme.White;
				popupData.TopData = null;
				popupData.AutoDismiss = false;
				m_Popup = PopupController.Show( popupData );
			}
		}

		/// <summary>
		/// Called by the OK button of the confirmation popup, and as the completion callback of the
		/// email and password forms, so the unlink resumes once the missing credential is added.
		/// Unknown values only clear the stored target.
		/// </summary>
		private void ForgetAccountPopupCallback()
		{
			switch( m_AccountForgetting )
			{
				case "facebook":
				case "google":
				case "amazon":
				case "ios":
				case "apple":
				case "steam":
					Hub.UnlinkExternalAccount( m_AccountForgetting, ForgetAccountRequestCallback );
					break;
				
				default:
					m_AccountForgetting = string.Empty;
					break;
			}
		}

		private void ForgetAccountRequestCallback( IWebRequest request )
		{
			// The target is cleared before the result is checked, so a failed request also ends
			// the unlink flow without feedback.
			m_AccountForgetting = string.Empty;

			if( request != null && request.ResponseStatus == eResponseStatus.Successful )
			{
				Services.UIManager.ShowFeedback( Brivator.Localisation.GetText( "Feedback_AccountUnlinked" ) );
				ReloadAndUpdateView();
			}
		}

		private void ForgetAccountAfterLinkEmailPopupCallback()
		{
			// Pushes the link-email form with ForgetAccountPopupCallback as its continuation;
			// m_AccountForgetting still holds the provider at that point.
			ChangePageState(new State_Settings.PushStateData(
				State_Settings.ePage.Form_LinkEmailAddress,
				ForgetAccountPopupCallback,
				true
			));
		}

		private void ForgetAccountAfterLinkPasswordPopupCallback()
		{
			ChangePageState(
				new State_Settings.PushStateData(
					State_Settings.ePage.Form_ChangePassword,
					ForgetAccountPopupCallback,
					true
				)
			);
		}

		private void CancelForgetAccount()
		{
			m_AccountForgetting = string.Empty;
			DismissExistingPopup();
		}

		public void ShowFindMyAppleEmailPopup()
		{
			// The single OK button calls UserDidPressBackButton, which dismisses the current
			// popup.
			PopupData message = PopupDataFactory.GetMessage(
				Brivator.Localisation.GetText("FindMyAppleEmailTitle"),
				Brivator.Localisation.GetText("FindMyAppleEmailMessage"),
				LocalisationKeys.Ok.Localise(),
				UserDidPressBackButton,
				null);
			
			message.VisualStyle = PopupData.Style.eTheme.White;
			PopupController.Show(message);
		}

		public void UserDidPressSettingsButton()
		{
			PlatformSettingOpener.Open();
		}

		public void UserDidPressBackButton()
		{
			DismissExistingPopup();
		}

		private void SetupCreateEmailAccountTab()
		{
			if(Services.MessageManager.FeatureEnabled)
			{
				ChangePageState( State_Settings.ePage.Form_LinkEmailAddress );
				return;
			}
			Services.MessageManager.DisplayFeatureDisabledPopup();
		}
		
		/// <summary>
		/// Leaves settings and replaces the current game state with State_VerifyEmail, the same
		/// steps ValidateEmailCallback takes. When the feature is disabled, only the disabled popup
		/// shows.
		/// </summary>
		public void SetupChangeEmailTab()
		{
			if(Services.MessageManager.FeatureEnabled)
			{
				ExitSettings();
				Services.GameStateManager.Push<State_VerifyEmail>(null, StateMachine.PushState.Replace);
				return;
			}
			Services.MessageManager.DisplayFeatureDisabledPopup();
		}

		private void SetupChangePasswordTab()
		{
			ChangePageState( State_Settings.ePage.Form_ChangePassword );
		}

		private void OpenAgeVerification()
		{
			// OnVerificationExit is handed to the pushed state and reloads the view only if the
			// user is now age verified.
			Services.GameStateManager.Push<State_AgeVerificationSteam>(new State_AgeVerificationSteam.AgeAttachData(OnVerificationExit));
		}

		private void OnVerificationExit()
		{
			if(Services.User.IsAgeVerified)
			{
				ReloadAndUpdateView();
			}
		}

		private static void ManageYourSubscription()
		{
			State_Subscription.OnManageSubscriptionPressed();
		}

		private void ResetFriendCode()
		{
			ChangePageState(State_Settings.ePage.ResetFriendCode) ;
		}

		/// <summary>
		/// Connecting starts with a status check rather than a link request; OnCheckAccountCallback
		/// decides whether a link URL is needed.
		/// </summary>
		private void LinkPlanetPlayCallback()
		{
			new SettingsLink("planet_play").Send();
			Debug.Log("LinkPlanetPlayCallback called *****");
			IWebRequest checkPlanetPlayAccount = WebServices.CheckPlanetPlayAccount();
			checkPlanetPlayAccount.OnFinished += OnCheckAccountCallback;
		}

        private void GetDiscordCodeCallback()
        {
            Debug.Log("DisplayDiscordCodeCallback called *****");
            IWebRequest getDiscordCode = WebServices.GetDiscordCode();
            getDiscordCode.OnFinished += OnGetDiscordCodeCallback;
        }

        /// <summary>
        /// On success with a "discord_code" entry, the code is stored on the user and the view
        /// reloaded, so the show cell replaces the get cell. The show cell's title is then set by
        /// replacing the &lt;DISCORD_CODE&gt; token. A failed request or a response without the
        /// entry changes nothing.
        /// </summary>
        private void OnGetDiscordCodeCallback(IWebRequest request)
        {
            if (request.ResponseStatus == eResponseStatus.Successful)
            {
	            if (request.ResponseData.TryGetValue("discord_code", out var discordCode))
	            {
                    Services.User.DiscordCode = discordCode.ToString();
                    ReloadAndUpdateView();
                    
                    string localiseKey = "DiscordCode";
                    var replacements = new Dictionary<string, string>()
                    {
                        {"<DISCORD_CODE>", Services.User.DiscordCode}  
                    };

                    string title = Brivator.Localisation.GetTextWithReplacements( localiseKey, replacements );
                    m_View.UpdateCellViewTitle("Settings_ShowDiscordCode", title );
	            }
            }
        }

        private void CopyDiscordCode()
        {
            UniClipboard.SetText(Services.User.DiscordCode);
            Services.UIManager.ShowFeedback(Brivator.Localisation.GetText("Shareable_user_code_clipboard"));
        }

        private void UnLinkPlanetPlayCallback()
        {
            Debug.Log("UnLinkPlanetPlayCallback *****");
        }

		/// <summary>
		/// Stops a second unlink prompt from opening while UnLinkNativeEComCallbackAsync is
		/// running. It is set before the first await and cleared only after the view reloads.
		/// </summary>
		private bool NativeEComUnlinkInProgress;
		
		private void ShowNativeEComAccountUnlinkPopup()
		{
			if (!NativeEComUnlinkInProgress)
			{
				var title = Localisation.GetText("NativeEComAccount_AttemptUnlink_Title");
				var body = Localisation.GetText("NativeEComAccount_AttemptUnlink_Body");
				
				States.Shop.External.NativeECom.ShowNativeEComPopup(PopupDataFactory.eButtonType.NoYes, title, body, UnLinkNativeEComCallback);
			}
		}

		private void UnLinkNativeEComCallback()
		{
			UnLinkNativeEComCallbackAsync().Forget();
		}

		/// <summary>
		/// Refreshes the link status and reloads whether or not the unlink succeeded, so the unlink
		/// cell follows the server state. Only success shows the confirmation popup.
		/// </summary>
		private async UniTask UnLinkNativeEComCallbackAsync()
		{
			Debug.Log("UnLinkNativeEComCallback *****");
			NativeEComUnlinkInProgress = true;
			bool success = await Services.NativeECom.UnlinkAccount();
			if (success)
			{
				var title = Localisation.GetText("NativeEComAccount_UnlinkSuccessful_Title");
				var body = Localisation.GetText("NativeEComAccount_UnlinkSuccessful_Body");
				States.Shop.External.NativeECom.ShowNativeEComPopup(PopupDataFactory.eButtonType.OK, title, body);
			}

			await Services.User.RefreshNativeEComAccountLinkStatus();
			ReloadAndUpdateView();
			NativeEComUnlinkInProgress = false;
		}

		private void ShowMarketplaceAccountUnlinkPopup()
		{
			// Reloads only when the panel reports Unlinked; any other status leaves the view as it
			// was.
			Services.UgcMarketplaceController.AccountLinking.ShowUnlinkAccountPanel(linkStatus =>
			{
				if (linkStatus == Ugc.Marketplace.MarketplaceAccountLinking.AccountLinkStatus.Unlinked)
				{
					ReloadAndUpdateView();
				}
			});
		}

		/// <summary>
		/// An empty cashout URL logs an error and returns before subscribing. Otherwise the focus
		/// handler is subscribed before the browser opens, so returning to the app triggers a
		/// balance update.
		/// </summary>
		private void MarketplaceCashout()
		{
			string url = Services.UgcMarketplaceController.AccountLinking.CashoutUrl;
			if (string.IsNullOrEmpty(url))
			{
				LogService.LogError("Ugc Marketplace Cashout url ia empty");
				return;
			}

			Services.MonoBehaviourEvents.OnApplicationFocusEvent += OnApplicationFocusCashout;
			Application.OpenURL(url);
			LogService.Log("Opening Ugc Marketplace Cashout Website: " + url);
		}

		/// <summary>
		/// Ignores focus loss. On the first regained focus it refreshes the wallet balance and
		/// unsubscribes, so each cashout visit updates the balance once.
		/// </summary>
		private void OnApplicationFocusCashout(bool hasFocus)
		{
			if (hasFocus)
			{
				Services.UgcMarketplaceController.Wallet.UpdateBalance().Forget();
				Services.MonoBehaviourEvents.OnApplicationFocusEvent -= OnApplicationFocusCashout;
			}
		}

		private void ShowTermsAndConditionsCallback()
		{
			ChangePageState( State_Settings.ePage.LegalText_TermsAndConditions );
		}

		private void ShowPrivacyPolicyCallback()
		{
			ChangePageState( State_Settings.ePage.LegalText_PrivacyPolicy );
		}

		private async void ShowConsentManagementPlatform()
		{
			// Uses cached backend consent data when it exists and otherwise awaits a fetch. The
			// "CMP" top-bar entry is hidden while State_Vendors is shown, and DismissCMP shows it
			// again.
			var consentData = GDPRDataHandler.HasBackendConsentData ? GDPRDataHandler.ConsentData : await GDPRDataHandler.GetConsentsForUser();
			var pushState = new State_Vendors.PushStateData()
			{
				Consents = consentData,
				DismissCMP = DismissCMP,
				Source = State_Vendors.PushStateData.PushSource.Settings,
			};
			Services.UIManager.TopBarManager.ToggleVisiblity("CMP", false);
			Services.GameStateManager.Push<State_Vendors>(pushState);
		}

		/// <summary>
		/// Posts consents only when the caller allows it. The flag is then replaced by whether the
		/// post succeeded, so consent changes are applied only after a successful post. The top bar
		/// is restored and State_Vendors popped in every case.
		/// </summary>
		private async void DismissCMP(bool canPostUpdatedConsents)
		{
			if (canPostUpdatedConsents)
			{
				canPostUpdatedConsents = (await GDPRDataHandler.PostAcceptedConsents()).ResponseStatus == eResponseStatus.Successful;
			}

			if (canPostUpdatedConsents)
			{
				Services.ConsentHandler.HandleConsentChanges();
				LogService.Log("Did Update Consents");
			}
			Services.UIManager.TopBarManager.ToggleVisiblity("CMP", true);
			Services.GameStateManager.PopExact<State_Vendors>();
		}

		private void ManageMyDataCallback()
		{
			ChangePageState( State_Settings.ePage.GDPR );
		}

		private void DeleteAccountCallback()
		{
			ChangePageState( State_Settings.ePage.GDPR );
		}

		private void ValidateEmailCallback()
		{
			if(Services.MessageManager.FeatureEnabled)
			{
				ExitSettings();
				Services.GameStateManager.Push<State_VerifyEmail>(null, StateMachine.PushState.Replace);
				return;
			}
			Services.MessageManager.DisplayFeatureDisabledPopup();
		}

		private void LogoutCallback()
		{
            LogoutCallbackAfterCheck();
		}

		/// <summary>
		/// Handles the check started by LinkPlanetPlayCallback. "failure" or "pending" starts a
		/// link request whose reply opens a URL; any other status is stored and the view reloaded,
		/// as in CheckAccountStatus.
		/// </summary>
		private void OnCheckAccountCallback( IWebRequest request )
		{
			if (request.ResponseStatus == eResponseStatus.Successful)
			{
				request.ResponseData.GetValidEntry("status", out string status);
				{
					LogService.Log( "OnCheckAccouuntCallback ResponseStatus ***** " + request.ResponseStatus.ToString() + " respose data ****" + status);

					if (status.Equals("failure") || status.Equals("pending"))
					{
						IWebRequest LinkPlanetAccountReqeust = WebServices.LinkPlanetPlayAccount();
						LinkPlanetAccountReqeust.OnFinished += OnLinkAccountCallback;
					}
					else
					{
						planetPlayAccountStatus = status;
						ReloadAndUpdateView();
					}
				}
			}
			else
			{
				LogService.Log( "OnCheckAccouuntCallback ResponseStatus ***** " + request.ResponseStatus.ToString() );
			}
		}

		/// <summary>
		/// Opens the "url" entry of a successful link response in the external browser. This
		/// handler does not change planetPlayAccountStatus; a later check, such as the one on
		/// resume, picks up the new status.
		/// </summary>
		private void OnLinkAccountCallback( IWebRequest request )
		{
			if (request.ResponseStatus == eResponseStatus.Successful)
			{
				LogService.Log( "OnLinkAccountCallback ResponseStatus ***** " + request.ResponseStatus.ToString() + " response data ****" + request.ResponseData);

				if ( request.ResponseData.GetValidEntry("url", out string url) )
				{
					LogService.Log(" *** PlanetPlay response data  ***** " + url);
					Application.OpenURL(url);
				}
			}
			else
			{
				LogService.Log( "OnLinkAccountCallback ResponseStatus ***** " + request.ResponseStatus.ToString() );
			}
		}

        /// <summary>
        /// Logout confirmation; only the Logout button has a callback, and cancel just closes the
        /// popup.
        /// </summary>
        private void LogoutCallbackAfterCheck()
        {
			PopupController.ShowMessageNew(PopupDataFactory.eButtonType.CancelOK,
				PopupData.Style.eTheme.AuraForge, null,
				Brivator.Localisation.GetText("LogoutMessage"),
				Brivator.Localisation.GetText("Logout"), LogoutPopupCallback,
				Brivator.Localisation.GetText("CancelButton"), null);
        }

		/// <summary>
		/// Users with no login option are warned they may lose the account and can log out anyway
		/// or go to the link-email form. Everyone else logs out immediately.
		/// </summary>
		private void LogoutPopupCallback()
		{
			if( Services.User.HasLoginOption() == false )
			{
				DismissExistingPopup();

				PopupController.ShowMessageWithIcon( PopupData.Style.eTheme.Warning,
				                                     Brivator.Localisation.GetText( "LogoutLoseAccount" ),
				                                     Brivator.Localisation.GetText( "LogoutAccountDescription" ),
				                                     Brivator.Localisation.GetText( "LogOutAnyway" ), Logout, 2.0f,
				                                     Brivator.Localisation.GetText( "LinkAccount" ), LinkAccount, 0f, true, false,
				                                     PopupDataFactory.IconType.Warning );
			}
			else
			{
				Logout();
			}
		}
		
		/// <summary>
		/// Email record used by OnResume to detect changes made while the page was hidden.
		/// </summary>
		private bool m_EmailLinked;
		private bool m_EmailValidated;
		private void LinkAccount()
		{
			SetupCreateEmailAccountTab();
		}

		/// <summary>
		/// Unregisters push notifications and stops music streaming before logging out.
		/// Hub.LogUserOut(true) then runs from a 0.5 second timer whose callback stops the timer
		/// first, so the logout call is not repeated.
		/// </summary>
		private void Logout()
		{
			Services.Broadcaster.SendStateEvent("PageState_Account_LogOut");
			DismissExistingPopup();
			if (Services.Ref.PushwooshNotificator.Exists)
			{
				Services.PushwooshNotificator.UnRegisterDevice();
			}
			new SettingsLogout().Send();
			MusicManager.StopStreamingMusic();
			if (Services.Ref.StreamingMusic.Exists)
			{
				Services.StreamingMusic.StopStreaming();
			}
			new Timer(0.5f, delegate(Timer timer)
			{
				timer.Stop();
				Hub.LogUserOut( true );
			});
		}

		/// <summary>
		/// Sign-in record compared in OnResume. m_PlatformSignedIn means Google or Amazon on
		/// Android and iTunes on iPhone. m_DiscordCodeEnabled is read from config in OnEnter.
		/// </summary>
		private bool m_FacebookSignedIn;
		private bool m_PlatformSignedIn;
		private bool m_DiscordCodeEnabled;
	}
}
