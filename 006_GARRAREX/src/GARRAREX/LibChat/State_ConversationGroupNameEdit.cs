/*
 * Runs the group rename and icon-colour screen as a state. Edits are held in m_TempGroupName and
 * m_TempIconColors, and only SaveAndExitAsync writes them to the thread. A typed name is trimmed
 * when input ends and, if it is new, sent to a web-service text check, with m_IsValidatingName and
 * m_IsGroupNameValid tracking that check. AllowSaveChanges combines these flags with a comparison
 * against the thread's current values and drives both the save button and the unsaved-changes
 * prompt on cancel.
 */
using System;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using Brivator;
using GARRAREX.LibChat;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using UnityEngine;

namespace GARRAREX.LibChat
{
	public class State_ConversationGroupNameEdit : State
	{
		private const string IdKey = "State_ConversationGroupNameEdit";

		private Panel_ConversationGroupNameEdit m_Panel;

		private ChatThread m_EditThread;

		private string[] m_TempIconColors;

		private string m_TempGroupName;

		/// <summary>
		/// Set from sending a name for checking until the reply arrives; saving is blocked
		/// meanwhile.
		/// </summary>
		private bool m_IsValidatingName;

		/// <summary>
		/// Starts true because the unchanged current name needs no check.
		/// </summary>
		private bool m_IsGroupNameValid = true;

		public State_ConversationGroupNameEdit() { Id = IdKey; }

		public override void AttachData(object obj)
		{
			if (obj is ChatThread chatThread)
			{
				m_EditThread = chatThread;
			}
		}

		protected override void OnEnter()
		{
			// Without an attached thread the state closes itself at once.
			if (m_EditThread == null)
			{
				m_OwningManager.PopExact<State_ConversationGroupNameEdit>();
				return;
			}

			// Spawn UI
			m_Panel = Services.UIManager.Push<Panel_ConversationGroupNameEdit>();
			m_Panel.Initialise(m_EditThread);
			m_Panel.OnSavedAction = OnSavedAction;
			m_Panel.OnCancelAction = OnCancelAction;
			m_Panel.ThreadIcon.IconColorsChanged = IconColorsChanged;
			m_Panel.OnInputValueChangeAction = OnInputValueChangeAction;
			m_Panel.OnInputEndedAction = OnInputEndedAction;

			m_TempIconColors = m_EditThread.ThreadData?.icon_colors;
			m_TempGroupName = m_EditThread.Name;
			// Nothing has changed yet, so saving starts disabled.
			m_Panel.SaveButtonInteractable(false);
		}

		protected override void OnExit() { Services.UIManager.Pop<Panel_ConversationGroupNameEdit>(true); }

		/// <summary>
		/// The checks run in order and the first failure decides: empty name, pending check, then
		/// rejected name. Each check shows or hides the panel warning, so calling this also updates
		/// the panel.
		/// </summary>
		private bool AllowSaveChanges()
		{
			if (string.IsNullOrEmpty(m_TempGroupName))
			{
				m_Panel.ShowWarning(Localisation.GetText("Chat_GroupNameInputEmpty"));
				return false;
			}

			if (m_IsValidatingName)
			{
				m_Panel.HideWarning();
				return false;
			}

			if (!m_IsGroupNameValid)
			{
				m_Panel.ShowWarning(Localisation.GetText("Chat_GroupNameInputInvalid"));
				return false;
			}

			m_Panel.HideWarning();
			// Once the checks pass, saving needs a real change: a different name or different icon
			// colours. When ThreadData is null, any non-null colour array counts as a change.
			return !m_TempGroupName.Equals(m_EditThread.Name) || (m_EditThread.ThreadData == null ? m_TempIconColors != null : !m_EditThread.ThreadData.IconColorMatch(m_TempIconColors));
		}

		private async UniTask SaveAndExitAsync()
		{
			// The spinner is popped and the state closed after the try/catch, so a failed or
			// throwing save still exits; the failure is only logged.
			Services.UIManager.PushSpinner(IdKey);
			try
			{
				if (!await m_EditThread.SetThreadDataAsync(m_TempGroupName, m_TempIconColors))
				{
					LogService.LogError(ZString.Format("ChatManager: Set group name failed:{0}", m_EditThread.Id));
				}
			}
			catch (Exception e)
			{
				LogService.LogError(ZString.Format("ChatManager: Set group name failed:{0}\n- exception:{1}", m_EditThread.Id, e.Message));
			}

			Services.UIManager.PopSpinner(IdKey);
			m_OwningManager.PopExact<State_ConversationGroupNameEdit>();
		}

		#region Action Buttons

		private void OnSavedAction()
		{
			if (AllowSaveChanges())
			{
				SaveAndExitAsync().Forget();
			}
		}

		private void OnCancelAction()
		{
			// Here true means there are pending valid changes, so the user is asked before they
			// are dropped. Otherwise the state closes at once.
			if (AllowSaveChanges())
			{
				var popupData = new PopupData { PreferedWidth = PopupData.ExtraSmallSize.x, PreferedHeight = 450, VisualStyle = PopupData.Style.eTheme.White, AutoDismiss = true };
				popupData.TopData = new PopupTopData_Generic { Title = Localisation.GetText("Chat_UnsavedChanges") };
				popupData.BodyData = new PopupBodyData_Message { Text = Localisation.GetText("Chat_UnsavedChangesQuestion") };

				var bottomData = new PopupBottomData_ColoredButton();
				bottomData.ButtonDataList.Add(new PopupBottomData_ColoredButton.ColoredButtonData(LocalisationKeys.Cancel.Localise(), PopupBottomData_ColoredButton.ColoredButtonData.eColorPreset.Decline));
				bottomData.ButtonDataList.Add(new PopupBottomData_ColoredButton.ColoredButtonData(LocalisationKeys.Ok.Localise(), "FF5A00".FromHexString(), () =>
				{
					m_OwningManager.PopExact<State_ConversationGroupNameEdit>();
				}) { m_CustomTextColor = Color.white });
				popupData.BottomData = bottomData;

				PopupController.Show(popupData);
			}
			else
			{
				m_OwningManager.PopExact<State_ConversationGroupNameEdit>();
			}
		}

		#endregion

		#region Colours

		private void IconColorsChanged(string[] iconColors)
		{
			m_TempIconColors = iconColors;
			// Each colour change re-evaluates the save button.
			m_Panel.SaveButtonInteractable(AllowSaveChanges());
		}

		#endregion

		#region Name formatting and validation

		private void OnInputValueChangeAction(string groupName) { m_Panel.HideWarning(); }

		private void OnInputEndedAction(string groupName)
		{
			// The length before trimming tells whether whitespace was stripped. If the trimmed
			// name equals the current name, no check is sent, and the field is rewritten only when
			// trimming removed characters; for example " Team " becomes "Team".
			int previousDisplayLength = groupName.Length;
			groupName = groupName.Trim();

			if (m_EditThread.Name == groupName)
			{
				m_TempGroupName = groupName;
				m_IsGroupNameValid = true;
				if (previousDisplayLength != m_TempGroupName.Length)
				{
					m_Panel.SetInputText(m_EditThread.Name);
				}

				m_Panel.SaveButtonInteractable(AllowSaveChanges());
				return;
			}

			// An empty name is not sent for checking. It is marked valid here, and the empty-name
			// warning comes from AllowSaveChanges.
			if (string.IsNullOrEmpty(groupName))
			{
				m_TempGroupName = string.Empty;
				m_IsGroupNameValid = true;
				m_Panel.SaveButtonInteractable(AllowSaveChanges());
			}
			else if (m_TempGroupName != groupName || !m_IsGroupNameValid)
			{
				// Validate name
				m_Panel.SetInputInteractive(false, true);
				// A name is sent only if it differs from the last one entered or the last check
				// failed. Until the reply, it counts as invalid and pending, and input is
				// disabled.
				m_IsGroupNameValid = false;
				m_IsValidatingName = true;
				m_TempGroupName = groupName;
				WebServices.ValidateTextWithSift(WebServices.eSiftType.ChatGroup, m_TempGroupName, OnValidateGroupName, true);
			}
		}

		private void OnValidateGroupName(IWebRequest request)
		{
			// Starting as invalid means a failed request, an error entry or a missing "valid"
			// field all leave the name rejected.
			m_IsGroupNameValid = false;
			m_IsValidatingName = false;

			if (request.ResponseStatus == eResponseStatus.success)
			{
				request.ResponseData.GetValidEntry("error", out string error, null);
				if (string.IsNullOrEmpty(error))
				{
					request.ResponseData.GetValidEntry("valid", out m_IsGroupNameValid, false);
					// Fix any bad characters the server might have modified
					var escapedText = (string)request.AdditionalData;
					// The request's AdditionalData holds the escaped text. Its unescaped form
					// replaces both the temporary name and the input text, or becomes empty if
					// nothing came back.
					m_TempGroupName = string.IsNullOrEmpty(escapedText) ? string.Empty : LifeCompression.UnescapeUTF16(escapedText);
					m_Panel.SetInputText(m_TempGroupName);
				}
				else
				{
					LogService.LogError(ZString.Format("Error: OnValidateGroupName - Failed with error: {0}", error));
				}
			}
			else
			{
				LogService.LogError(ZString.Format("Error: OnValidateGroupName - Failed with status code: {0}", request.StatusCode));
			}

			// Input is re-enabled and the save button re-evaluated on every path.
			m_Panel.SetInputInteractive(true);
			m_Panel.SaveButtonInteractable(AllowSaveChanges());
		}

		#endregion
	}
}
