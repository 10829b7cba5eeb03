/*
 * Tracks whether the player's marketplace account is linked and runs the link and unlink flows
 * against the UGC marketplace endpoint. One cached status is shared by every method:
 * GetAccountLinkStatus fills it once from the server, and the link and unlink continuations
 * overwrite it with the outcome of their requests. Linking runs ConfirmAccountLinked, then
 * SetupLinkConsentPanel to fetch the terms off the main thread, then the consent state, which is
 * given OnLinkConsentContinue as its continue action, and finally LinkAccount. Unlinking runs
 * ShowUnlinkAccountPanel, then the consent state, then ShowConfirmationPanel's popup, then
 * OnUnlinkConsentContinue and UnlinkAccount.
 */
using System;
using System.Collections.Generic;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using GARRAREX;
using static GARRAREX.Services;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using States.Marketplace;
using Ugc.Shared;

namespace Ugc.Marketplace
{
	public class MarketplaceAccountLinking
	{
		public enum AccountLinkStatus
		{
			Unknown,
			Linked,
			Unlinked,
		}

		/// <summary>
		/// Any status code at or above this counts as a failed request; the linking continuation
		/// still treats 409 separately from other failures.
		/// </summary>
		private const int HttpErrorRange = 400;
		private const int AccountAlreadyLinked = 409;
		
		/// <summary>
		/// Cached status shared by every flow; it stays Unknown until a status fetch succeeds or a
		/// link attempt finishes, and IsStatusFetched reads it.
		/// </summary>
		private AccountLinkStatus _linkStatus = AccountLinkStatus.Unknown;

		public bool ShowUnlinkAccountBtn;
		public bool ShowCashoutBtn;
		public string CashoutUrl;
		public bool Enabled;
		/// <summary>
		/// Both button properties need their Show flag set and a Linked status, so neither is
		/// enabled while the status is Unknown or Unlinked.
		/// </summary>
		public bool EnableUnlinkAccountBtn => ShowUnlinkAccountBtn && _linkStatus == AccountLinkStatus.Linked;
		public bool EnableCashoutBtn => ShowCashoutBtn && _linkStatus == AccountLinkStatus.Linked;
		public bool IsStatusFetched => _linkStatus != AccountLinkStatus.Unknown;

		/// <summary>
		/// Submits the request right away and returns it so the caller can await its UniTask and
		/// read StatusCode; the body only sends terms_agreed as true.
		/// </summary>
		private static IWebRequest LinkAccount()
		{
			var url = $"{Globals.UgcMarketplaceEndpoint}/link-account";
			var data = new Dictionary<string, object>
			{
				{"terms_agreed", true},
			};
			var webRequest = new WebRequest(url, data, eWebRequestType.RawJSONContent
				                                           | eWebRequestType.Microservice,
				eHTTPMethod.POST);
			WebServices.SubmitRequest(webRequest, WebServices.eRequestChannel.Ugc);

			return webRequest;
		}

		/// <summary>
		/// Same submission pattern as LinkAccount, but posts an empty JSON body.
		/// </summary>
		private static IWebRequest UnlinkAccount()
		{
			var url = $"{Globals.UgcMarketplaceEndpoint}/unlink-account";
			var data = new Dictionary<string, object>
			{
			};
			var webRequest = new WebRequest(url, data, eWebRequestType.RawJSONContent
			                                           | eWebRequestType.Microservice,
				eHTTPMethod.POST);
			WebServices.SubmitRequest(webRequest, WebServices.eRequestChannel.Ugc);

			return webRequest;
		}

		public async UniTask<bool> IsLinked()
		{
			return await GetAccountLinkStatus() == AccountLinkStatus.Linked;
		}

		/// <summary>
		/// Asks the server at most once: a cached Linked or Unlinked value is returned directly,
		/// and while Enabled is false the current cache is returned with no request.
		/// </summary>
		public async UniTask<AccountLinkStatus> GetAccountLinkStatus()
		{
			if (_linkStatus != AccountLinkStatus.Unknown || !Enabled)
			{
				return _linkStatus;
			}
			
			var url = $"{Globals.UgcMarketplaceEndpoint}/link-account-status";
			var data = new Dictionary<string, object>();
			
			var request = new WebRequest(url, data, eWebRequestType.RawJSONContent
			                                        | eWebRequestType.Microservice, eHTTPMethod.GET);
			WebServices.SubmitRequest(request, WebServices.eRequestChannel.Ugc);
			await request.UniTask;

			// On an error status the cache is left as it was, so a still Unknown status makes the
			// next call ask the server again.
			if (request.StatusCode >= HttpErrorRange)
			{
				LogService.LogError(ZString.Format("Failed to fetch marketplace account link StatusCode: {0}", request.StatusCode));
				return _linkStatus;
			}

			// The response's linked field is read through Convert.ToBoolean; a true value caches
			// Linked, anything else caches Unlinked.
			_linkStatus = Convert.ToBoolean(request.ResponseData["linked"]) ? 
				              AccountLinkStatus.Linked :
				              AccountLinkStatus.Unlinked;
			
			LogService.Log("Marketplace account link status: " + _linkStatus);
			return _linkStatus;
		}

		/// <summary>
		/// Calls back at once if the account is already linked; otherwise shows a spinner while the
		/// terms are fetched, then pushes the consent state with the prepared data.
		/// </summary>
		public void ConfirmAccountLinked(Action<AccountLinkStatus> onLinkedCallback)
		{
			if (_linkStatus == AccountLinkStatus.Linked)
			{
				onLinkedCallback.Invoke(_linkStatus);
				return;
			}
			
			UIManager.PushSpinner("Marketplace_Consent");
			
			SetupLinkConsentPanel(onLinkedCallback).ContinueWith(data =>
			{
				UIManager.PopSpinner("Marketplace_Consent");
				
				// Null data means the terms fetch failed and an error popup was shown; the flow
				// then ends as a decline, so the status becomes Unlinked and the callback runs.
				if (data != null)
				{
					Services.GameStateManager.Push<State_MarketplaceConsent>(data);
				}
				else
				{
					OnLinkConsentContinue(false, onLinkedCallback);
				}
			});
		}

		/// <summary>
		/// Sends the link request only when the player accepted and the feature is enabled; a
		/// decline or a disabled feature sets Unlinked and calls back at once.
		/// </summary>
		private void OnLinkConsentContinue(bool accepted, Action<AccountLinkStatus> onLinkedCallback)
		{
			if (accepted && Enabled)
			{
				var webRequest = LinkAccount();
				if (webRequest == null)
				{
					LogService.LogError("Marketplace link account request null");
					return;
				}

				UIManager.PushSpinner("Marketplace_Account_Linking");
				webRequest.UniTask.ContinueWith((_) =>
				{
					UIManager.PopSpinner("Marketplace_Account_Linking");
					
					// For example, 200 gives Linked and sends the link metric, 409 gives Linked
					// without the metric, and 500 shows the error popup and gives Unlinked; the
					// callback then runs in all three cases.
					if (webRequest.StatusCode < HttpErrorRange)
					{
						_linkStatus = AccountLinkStatus.Linked;
						new GARRAREX.Metrics.SettingsLink("modio").Send();
						LogService.Log("Marketplace account linking successful");
					}
					else if (webRequest.StatusCode == AccountAlreadyLinked)
					{
						_linkStatus = AccountLinkStatus.Linked;
						LogService.Log("Marketplace account already linked");
					}
					else
					{
						PopupController.ShowMessage(PopupDataFactory.eButtonType.Continue, "ActionNotCompleteTitle".Localise(), 
							"ActionNotCompleteMessage".Localise());
						_linkStatus = AccountLinkStatus.Unlinked;
						LogService.LogError($"Marketplace account failed to link: {webRequest.StatusCode}");
					}

					onLinkedCallback.Invoke(_linkStatus);
				});
			}
			else
			{
				_linkStatus = AccountLinkStatus.Unlinked;
				LogService.LogWarning("Marketplace account not linked");
				onLinkedCallback.Invoke(_linkStatus);
			}
		}

		/// <summary>
		/// Fetches the terms on the thread pool and builds the data dictionary that the consent
		/// state receives, passing the link continuation and the caller's callback through it.
		/// </summary>
		private async UniTask<Dictionary<string, object>> SetupLinkConsentPanel(Action<AccountLinkStatus> onLinkedCallback)
		{
			await UniTask.SwitchToThreadPool();
			
			var data = await UgcMarketplaceController.GetTermsConditions();

			if (data == null)
			{
				await UniTask.SwitchToMainThread();
				PopupController.ShowMessage(PopupDataFactory.eButtonType.Confirm, "", "MarketplaceError".Localise());
				return null;
			}

			// Fields missing from the terms response stay as empty strings; a nested entry that is
			// present must contain a text key to be read.
			string termsText = "";
			if (data.TryGetValue("html", out var textValue) && textValue is string value)
			{
				termsText = value;
			}
			
			string titleKey = "";
			if (data.TryGetValue("links", out var linksValue) && linksValue is Dictionary<string, object> links &&
			    links.TryGetValue("terms", out var termsKey) && termsKey is Dictionary<string, object> termsKeysValue)
			{
				titleKey = termsKeysValue["text"].ToString();
			}

			string acceptText = "";
			string rejectText = "";
			if (data.TryGetValue("buttons", out var buttonsValue) && buttonsValue is Dictionary<string, object> buttons)
			{
				if (buttons.TryGetValue("agree", out var acceptValue) && acceptValue is Dictionary<string, object> acceptKeys)
				{
					acceptText = acceptKeys["text"].ToString();
				}
				
				if (buttons.TryGetValue("disagree", out var rejectValue) && rejectValue is Dictionary<string, object> rejectKeys)
				{
					rejectText = rejectKeys["text"].ToString();
				}
			}

			LogService.Log("Successfully retrieved Marketplace Terms and Conditions");

			var localData = new Dictionary<string, object>
			{
				{UiState.StringKeys.PanelText, "ConsentReject".Localise()},
				{ConsentStringKeys.ContinueAction, new State_MarketplaceConsent.ContinueActionDelegate(OnLinkConsentContinue)},
				{ConsentStringKeys.ActionCallback, onLinkedCallback},
				{ConsentStringKeys.TermsText, termsText},
				{ConsentStringKeys.TitleKey, titleKey},
				{ConsentStringKeys.AcceptText, acceptText},
				{ConsentStringKeys.RejectText, rejectText}
			};
			
			// Returns on the main thread, so ConfirmAccountLinked's continuation can pop the
			// spinner and push the state there.
			await UniTask.SwitchToMainThread();
			
			return localData;
		}

		/// <summary>
		/// Reuses the consent state with unlink wording and no reject text; its continue action is
		/// ShowConfirmationPanel, so unlinking needs a second confirmation.
		/// </summary>
		public void ShowUnlinkAccountPanel(Action<AccountLinkStatus> onUnlinkedCallback)
		{
			if (_linkStatus != AccountLinkStatus.Linked)
			{
				LogService.LogWarning("Marketplace account is not linked so cannot be unlinked.");
				onUnlinkedCallback.Invoke(_linkStatus);
				return;
			}
            
			var localData = new Dictionary<string, object>
			{
				{UiState.StringKeys.PanelText, ""},
				{ConsentStringKeys.ContinueAction, new State_MarketplaceConsent.ContinueActionDelegate(ShowConfirmationPanel)},
				{ConsentStringKeys.ActionCallback, onUnlinkedCallback},
				{ConsentStringKeys.TitleKey, "ModioUnlinkTitle".Localise()},
				{ConsentStringKeys.AcceptText, "ModioUnlinkConfirmButton".Localise()},
				{ConsentStringKeys.RejectText, ""},
				{ConsentStringKeys.TermsText, "ModioUnlinkWarning".Localise()}
			};
            
			Services.GameStateManager.Push<State_MarketplaceConsent>(localData);
		}

		/// <summary>
		/// The second confirmation step: OK and Cancel both lead to OnUnlinkConsentContinue, and
		/// only OK passes true. Declining the first panel reports the unchanged status.
		/// </summary>
		private void ShowConfirmationPanel(bool accepted, Action<AccountLinkStatus> onUnlinkedCallback)
		{
			if (accepted)
			{
				var popup = PopupDataFactory.GetMessage(PopupDataFactory.eButtonType.CancelOK, null,
					"ModioUnlinkConfirmation".Localise(), 
					() => OnUnlinkConsentContinue(true, onUnlinkedCallback),
					() => OnUnlinkConsentContinue(false, onUnlinkedCallback), true);
                
				popup.VisualStyle = PopupData.Style.eTheme.White;

				PopupController.Show(popup);
			}
			else
			{
				onUnlinkedCallback.AttemptInvoke(_linkStatus);
			}
		}

		/// <summary>
		/// Sends the unlink request only when the player confirmed and the feature is enabled;
		/// otherwise the callback receives the unchanged status.
		/// </summary>
		private void OnUnlinkConsentContinue(bool accepted, Action<AccountLinkStatus> onUnlinkedCallback)
		{
			if (accepted && Enabled)
			{
				var webRequest = UnlinkAccount();
				if (webRequest == null)
				{
					LogService.LogError("Marketplace unlink account request null");
					onUnlinkedCallback.AttemptInvoke(_linkStatus);
					return;
				}

				UIManager.PushSpinner("Marketplace_Account_Unlinking");
				webRequest.UniTask.ContinueWith((_) =>
				{
					UIManager.PopSpinner("Marketplace_Account_Unlinking");
					
					// On success the status becomes Unlinked and the wallet balance is reset; on
					// failure the status keeps its Linked value and an error popup is shown.
					if (webRequest.StatusCode < HttpErrorRange)
					{
						_linkStatus = AccountLinkStatus.Unlinked;
						Services.UgcMarketplaceController.Wallet.ResetBalance();
						
						new GARRAREX.Metrics.SettingsUnlink("modio").Send();
						LogService.Log("Marketplace account unlinking successful");
					}
					else
					{
						PopupController.ShowMessage(PopupDataFactory.eButtonType.Continue, "ActionNotCompleteTitle".Localise(), "ActionNotCompleteMessage".Localise());
						LogService.LogError($"Marketplace account failed to unlink: {webRequest}");
					}

					onUnlinkedCallback.AttemptInvoke(_linkStatus);
				});
			}
			else
			{
				onUnlinkedCallback.AttemptInvoke(_linkStatus);
			}
		}
	}
}
