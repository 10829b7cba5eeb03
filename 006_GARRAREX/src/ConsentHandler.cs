/*
 * Runs a consent check at launch or after login. When the "cmp" consent type needs action, or
 * collection is forced, it swaps the current state for State_Vendors and waits until the user has
 * finished. CurrentConsentRequest is the shared flag: RefreshConsents sets it to IN_PROGRESS. It
 * becomes COMPLETE at once when no action is needed, or later when DismissCMP (handed over in the
 * push data) or DidApplyConsents runs. The handler also answers per-UUID consent queries through
 * GDPRDataHandler and starts or disables AppsFlyer after consents change.
 */
using System;
using System.Collections.Generic;
using GARRAREX;
using States;
using States.Login;
using Unity.Usercentrics;
using UnityEngine;
using Cysharp.Threading.Tasks;
using GARRAREX.Metrics;
using static GARRAREX.Services;
using GARRAREX.UI.Panels;
using GARRAREX.WebService.Session;
using UsercentricsHelper = States.Login.UsercentricsHelper;

[ServiceImplementation]
public class ConsentHandler
{
	public enum ConsentRequest
	{
		IDLE,
		IN_PROGRESS,
		COMPLETE,
	}

	public ConsentRequest CurrentConsentRequest { get; private set; }
	private StateMachine ActiveStateMachine { get; set; }

	private bool AlwaysCollect { get; set; }

	private string LoadingSpinnerID { get; set; }

	/// <summary>
	/// A null stateMachine makes RefreshConsents push onto the global GameStateManager with POP_ALL
	/// instead of replacing only the current state.
	/// </summary>
	public async UniTask Initialise(StateMachine stateMachine = null, bool alwaysCollect = false)
	{
		ActiveStateMachine = stateMachine;
		AlwaysCollect = alwaysCollect;
		
		await RefreshConsents();
	}
	
	/// <summary>
	/// ActiveStateMachine is left as it was, so any machine set by an earlier Initialise is still
	/// used.
	/// </summary>
	public async UniTask InitialiseAfterLogin(string spinnerId, bool alwaysCollect = false)
	{
		AlwaysCollect = alwaysCollect;
		LoadingSpinnerID = spinnerId;
		
		await RefreshConsents();
	}
	
	private async UniTask RefreshConsents()
	{
		CurrentConsentRequest = ConsentRequest.IN_PROGRESS;

		await GDPRDataHandler.RefreshActionableConsents();
		
		if (GDPRDataHandler.ConsentTypeRequiresAction("cmp").Item1 || AlwaysCollect)
		{
			// If no spinner panel is showing, the ID is cleared so that DismissCMP does not push a
			// spinner that was never up.
			if (UIManager.GetActive<Panel_Spinner>())
			{
				UIManager.PopSpinner(LoadingSpinnerID);
			}
			else
			{
				LoadingSpinnerID = string.Empty;
			}
			
			// The consents are copied into a new dictionary, so the vendors state has its own map
			// of entries.
			var stateData = new State_Vendors.PushStateData
			{
				Consents = new Dictionary<string, Consent>(GDPRDataHandler.ConsentData),
				Source = State_Vendors.PushStateData.PushSource.Launch,
				DismissCMP = DismissCMP
			};
			
			if (ActiveStateMachine != null)
			{
				ActiveStateMachine.Push<State_Vendors>(stateData, StateMachine.PushState.POP_CURRENT);
			}
			else
			{
				Services.GameStateManager.Push<State_Vendors>(stateData, StateMachine.PushState.POP_ALL);
			}
		}
		else
		{
			CurrentConsentRequest = ConsentRequest.COMPLETE;
		}
		
		// The await ends only once COMPLETE is set, either above or by one of the callbacks.
		await UniTask.WaitUntil(() => CurrentConsentRequest == ConsentRequest.COMPLETE);
	}
	
	/// <summary>
	/// The pop uses the same machine choice made at push time, so it removes the State_Vendors that
	/// RefreshConsents pushed.
	/// </summary>
	private void DismissCMP(bool didPressCloseButton)
	{
		if (ActiveStateMachine != null)
		{
			ActiveStateMachine.PopExact<State_Vendors>();
		}
		else
		{
			Services.GameStateManager.PopExact<State_Vendors>();
		}

		if (!string.IsNullOrEmpty(LoadingSpinnerID))
		{
			UIManager.PushSpinner(LoadingSpinnerID);
		}

		CurrentConsentRequest = ConsentRequest.COMPLETE;
	}

	private void DidApplyConsents(UsercentricsUserInteraction interaction, List<UsercentricsServiceConsent> consents)
	{
		LogService.Log("UsercentricsHelper.DidApplyConsents called");

		if (GDPRDataHandler.ConsentData != null && GDPRDataHandler.ConsentData.TryGetValue("consent", out var consent))
		{
			LogService.Log("Setting " + consent.uuid + " to true");
			GDPRDataHandler.ConsentsAcceptedData[consent.uuid] = true;
			GDPRDataHandler.PersistAcceptedConsents();
		}
		
		// AcceptAll and Granular both send "accept". Any value not listed sends no metric.
		switch (interaction)
		{
			case UsercentricsUserInteraction.AcceptAll:
			case UsercentricsUserInteraction.Granular:
				new LoginNewAdConsent(SessionData.GameSessionID, "accept").Send();
				break;
			case UsercentricsUserInteraction.DenyAll:
				new LoginNewAdConsent(SessionData.GameSessionID, "reject").Send();
				break;
			case UsercentricsUserInteraction.NoInteraction:
				LogService.Log("UsercentricsHelper.DidApplyConsents: No interaction, not sending metric");
				break;
		}
		
		LogService.Log($"UsercentricsHelper.DidApplyConsents Complete: {interaction}");

        CurrentConsentRequest = ConsentRequest.COMPLETE;
    }

	/// <summary>
	/// Consent data is fetched only if it is null. The result is true only when the uuid key exists
	/// and the loaded accepted consents mark that entry's uuid as agreed.
	/// </summary>
	public async UniTask<bool> HasConsentForUUID(string uuid)
	{
		if (GDPRDataHandler.ConsentData == null)
		{
			GDPRDataHandler.ConsentData = await GDPRDataHandler.RequestConsent();
		}
		
		return GDPRDataHandler.ConsentData != null
		       && GDPRDataHandler.ConsentData.TryGetValue(uuid, out var consent)
		       && GDPRDataHandler.UserHasAgreedToConsentWithUUID(GDPRDataHandler.LoadAcceptedConsents(), consent.uuid);
	}
	
	public bool HasConsentForUUID(UsercentricsHelper.ConsentedServiceEnum consentedService)
	{
		return UsercentricsHelper.HasConsented(consentedService);
	}
	
	public void HandleConsentChanges()
	{
		// The caller does not wait for AppsFlyer to restart or stop.
		HandleAppsFlyerConsent().Forget();
	}

	private async UniTask HandleAppsFlyerConsent()
	{
		if (await HasConsentForUUID("appsflyer"))
		{
			// The IsRunning check means a running AppsFlyer is not reinitialised. A null User
			// passes a null ID.
			if (!GARRAREX.Services.AppsFlyer.IsRunning)
			{
				await GARRAREX.Services.AppsFlyer.ReInitialiseSteam(GARRAREX.Services.User?.DratavanID);
			}
		}
		else
		{
			GARRAREX.Services.AppsFlyer.DisableAppsFlyer();
		}
	}
}
