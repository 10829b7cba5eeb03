/*
 * Asks for write-external-storage permission during login and routes the login flow from the
 * answer. RequestPermission shows the reason popup first on Android API levels 23 to 29 when no
 * answer is stored; otherwise it asks PermissionProvider, whose callback PermissionResponse
 * handles each outcome. Each handled answer is saved to the WritePermission preference, which
 * later RequestPermission calls and the never-ask check read. The popups either loop back into
 * RequestPermission or end the state with the next login state set on m_LoginData.
 */
using System;
using Brivator;
using GARRAREX;
using GARRAREX.Permission;
using GARRAREX.UI.Panels;
using GARRAREX.WebService;
using static GARRAREX.Services;
using static GARRAREX.Permission.PermissionProvider;

public class State_LoginPermission : State_LoginBase
{
	const string IdKey = "State_LoginPermission";

	Panel_Popup m_NeverAskPopup;

	public State_LoginPermission()
	{
		Id = IdKey;
	}

	protected override void OnEnter()
	{
		base.OnEnter();
		
		RequestPermission();
	}

	protected override void OnExit()
	{
		// Removes the spinner and any open settings popup so that neither outlives the state.
		base.OnExit();
		UIManager.PopSpinner(IdKey);
		if (m_NeverAskPopup != null)
		{
			UIManager.Pop(m_NeverAskPopup);
		}
	}


	private void RequestPermission()
	{
		if (DeviceIdentifier.GetAndroidAPILevel() >= 23 && DeviceIdentifier.GetAndroidAPILevel() < 30)
        {
            if (PlayerPrefManager.GetInt(PlayerPrefKeys.WritePermission, 0) == 0) // eState.None
            {
                PermissionResponse(eState.Explain);
                return;
            }
        }
		UIManager.PushSpinner(IdKey);
		PermissionProvider.Instance.RequestPermission(PermissionResponse, m_LoginData.PermissionExplainShown, ePermission.WRITE_EXTERNAL_STORAGE);
	}

	private void ShowLoginOptions()
	{
		m_LoginData.NextState = State_Login.LoginData.eLoginState.Idle;
		m_OwningManager.Pop(null, true);
	}

	private void PermissionResponse(eState state)
	{
		switch (state)
		{
			case eState.None:
				// Leave this run of the state - something went wrong
				ShowLoginOptions();
				break;
			case eState.Granted:
				// Ensure any old don't ask popup is closed
				if (m_NeverAskPopup != null)
				{
					UIManager.Pop(m_NeverAskPopup);
					m_NeverAskPopup = null;
				}

				Services.LoginHandler.LoadGARRAREXTokenFromBackup();

				// Auto-login is chosen when login data exists after the backup token is loaded.
				if (Services.LoginHandler.HasAutoLoginData)
				{
					m_LoginData.NextState = State_Login.LoginData.eLoginState.AutoLogin;
					m_OwningManager.Pop(null, true);
				}
				else
				{
					// Land on root login menu after granting permission as no accounts on the device
					ShowLoginOptions();
				}

				break;
			case eState.Denied:
				ShowPermissionWriteDeniedPopup();
				break;
			case eState.NeverAskAgain:
				// The preference still holds the previous answer here, because it is saved after
				// the switch. So the settings popup appears the first time never-ask-again
				// arrives, and a repeat goes straight to login options.
				if (PlayerPrefManager.GetInt(PlayerPrefKeys.WritePermission, 0) != 3) //3 = never ask again
				{
					ShowPermissionWriteDoNotAskPopup();
				}
				else
				{
					ShowLoginOptions();
				}

				break;
			case eState.Explain:
				ShowPermissionWriteReasonPopup();
				break;
			default:
				throw new ArgumentOutOfRangeException(nameof(state), state, null);
		}

		// Every handled state is saved; an unknown value throws above and is never stored.
		PlayerPrefManager.Set(PlayerPrefKeys.WritePermission, (int)state);
		UIManager.PopSpinner(IdKey);
	}

	private void ShowPermissionWriteDeniedPopup()
	{
		const string message = "PermissionWriteDenied_NonScopedStorage";
		// One button retries the request and the other returns to the login options.
		PopupController.ShowMessage(PopupDataFactory.eButtonType.CancelOK, string.Empty,
			Localisation.GetText(message),
			() =>
			{
				RequestPermission();
			}, () =>
			{
				ShowLoginOptions();
			}, false);
	}

	private void ShowPermissionWriteDoNotAskPopup()
	{
		// Any earlier popup is removed, so m_NeverAskPopup tracks only one.
		if (m_NeverAskPopup != null)
		{
			UIManager.Pop(m_NeverAskPopup);
		}

		const string message = "PermissionWriteDoNotAsk_NonScopedStorage";
		var popup = PopupDataFactory.GetMessage(string.Empty,
			Localisation.GetText(message), LocalisationKeys.Settings.Localise(),
				() =>
				{
					// Settings opens, and RequestPermission is given as the callback so the
					// request runs again afterward.
					PermissionProvider.Instance.ShowSettingsAndWait(RequestPermission);
				},
			LocalisationKeys.Cancel.Localise(), () =>
			{
				ShowLoginOptions();
			}, false);
		popup.AutoDismiss = false; // Prevent login options from showing if app focus happens
		m_NeverAskPopup = PopupController.Show(popup);
	}

	private void ShowPermissionWriteReasonPopup()
	{
		const string message = "PermissionWriteReason_NonScopedStorage";
		// Recorded so that the next request passes PermissionExplainShown to the provider;
		// confirming the popup runs the request again.
		m_LoginData.PermissionExplainShown = true;
		PopupController.Show(PopupDataFactory.GetMessage(PopupDataFactory.eButtonType.Confirm, string.Empty,
			Localisation.GetText(message), RequestPermission));
	}
}
