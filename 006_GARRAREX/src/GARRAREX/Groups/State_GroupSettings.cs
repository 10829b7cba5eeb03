/*
 * Edits the settings of the group in Data.GroupData. Edits go into SaveData, a GroupData built
 * from the group, and never into the group itself. After each edit, AllowSaveData compares the two
 * objects and enables Save when any checked field differs. Saving passes SaveData to the group's
 * SaveMetaData, and cancelling with unsaved changes asks for confirmation before popping the
 * state.
 */
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using UnityEngine;
using Language = Brivator.Localisation.Language;

namespace GARRAREX.Groups
{
	public class State_GroupSettings : State_GroupBase
	{
		private const string IdKey = "State_GroupSettings";

		private Panel_GroupSettings m_Panel;

		private Panel_GroupSelection m_PanelSelection;

		private GroupData SaveData { get; set; }

		public State_GroupSettings()
		{
			base.Id = IdKey;
		}

		protected override void OnEnter()
		{
			m_Panel = Services.UIManager.Push<Panel_GroupSettings>();
			m_Panel.Initialise(Data.GroupData, Services.GroupManager.Config);
			m_Panel.OnCancelAction = OnCancelAction;
			m_Panel.OnSaveAction = OnSaveAction;
			m_Panel.OnMessageAction = OnMessageAction;
			m_Panel.OnDescriptionAction = OnDescriptionAction;
			m_Panel.OnLanguageAction = OnLanguageAction;
			m_Panel.OnLocationAction = OnLocationAction;
			m_Panel.OnInterestAction = OnInterestAction;
			m_Panel.OnPrivacyAction = OnPrivacyAction;
			m_Panel.SetSaveInteractable(false);
			// Built after the panel is initialised from the original group; every handler below
			// writes only to this working object.
			SaveData = new GroupData(Data.GroupData);
			Services.ApplicationBackHandler.RegisterBackDelegate(m_Panel.gameObject, OnCancelAction);
		}

		protected override void OnExit()
		{
			Services.ApplicationBackHandler.DeregisterBackDelegate(m_Panel.gameObject);
			Services.UIManager.Pop<Panel_GroupSettings>();
		}

		protected override void OnSuspend()
		{
			if (m_Panel != null)
			{
				m_Panel.Hide();
			}
		}

		protected override void OnResume()
		{
			if (m_Panel != null)
			{
				m_Panel.Show();
			}
		}

		/// <summary>
		/// Checks message, description, language, location, interests and privacy in turn and
		/// returns true at the first difference; interests are compared through CompareInterests.
		/// </summary>
		private bool AllowSaveData()
		{
			if (Data.GroupData.Message != SaveData.Message)
			{
				return true;
			}
			if (Data.GroupData.Description != SaveData.Description)
			{
				return true;
			}
			if (Data.GroupData.Language != SaveData.Language)
			{
				return true;
			}
			if (Data.GroupData.Location != SaveData.Location)
			{
				return true;
			}
			if (!GroupData.CompareInterests(Data.GroupData.Interests, SaveData.Interests))
			{
				return true;
			}
			if (Data.GroupData.Privacy != SaveData.Privacy)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// On success it plays the saved sound and leaves through OnCancelAction. On failure an
		/// error popup appears only while the feature is available.
		/// </summary>
		private async UniTaskVoid SaveMetaData()
		{
			if (await Data.GroupData.SaveMetaData(SaveData))
			{
				Services.SFXManager.PlaySound(SFXManager.eButtonType.Saved);
				OnCancelAction();
			}
			else if (Services.GroupManager.IsFeatureAvailable)
			{
				GroupData.DisplayErrorPopup(LocalisationKeys.GenericError, Data.GroupData.LastErrorMessage);
			}
		}

		private void OnMessageAction(string message)
		{
			SaveData.Message = message;
			m_Panel.SetSaveInteractable(AllowSaveData());
		}

		private void OnDescriptionAction(string description)
		{
			SaveData.Description = description;
			m_Panel.SetSaveInteractable(AllowSaveData());
		}

		private void OnLanguageAction()
		{
			// includeNone is false, so the picker offers no "none" entry for a group's language.
			List<BaseData> selectionData = GroupData.GenerateLanguageData(SaveData.Language, m_Panel.FlagData, includeNone: false);
			m_PanelSelection = Services.UIManager.Push<Panel_GroupSelection>();
			m_PanelSelection.SetTitle(LocalisationKeys.GroupsSelectGroupLanguage);
			m_PanelSelection.Initialise(selectionData, OnLanguageSelected);
		}

		private void OnLanguageSelected(SelectionData selected)
		{
			if (selected.Result is Language result)
			{
				SaveData.Language = result;
				m_Panel.SetLanguage(result);
				m_Panel.SetSaveInteractable(AllowSaveData());
			}
		}

		private void OnLocationAction()
		{
			List<BaseData> selectionData = GroupData.GenerateLocationData(SaveData.Location, m_Panel.FlagData, includeNone: false);
			m_PanelSelection = Services.UIManager.Push<Panel_GroupSelection>();
			m_PanelSelection.SetTitle(LocalisationKeys.GroupsSelectGroupLocation);
			m_PanelSelection.Initialise(selectionData, OnLocationSelected);
		}

		private void OnLocationSelected(SelectionData selected)
		{
			if (selected.Result is eFlagNames result)
			{
				SaveData.Location = result;
				m_Panel.SetLocation(result);
				m_Panel.SetSaveInteractable(AllowSaveData());
			}
		}

		/// <summary>
		/// Splits the interests into the one at index and the rest. For example, with [A, B] and
		/// index 1, interest is B and list is [A]; both are passed to the picker.
		/// </summary>
		private void OnInterestAction(int index)
		{
			List<eInterests> list = new List<eInterests>(2);
			eInterests interest = SaveData.Interests[index];
			list.AddRange(SaveData.Interests.Where((eInterests t, int i) => i != index));
			List<BaseData> selectionData = GroupData.GenerateInterestData(interest, list, includeNone: false);
			m_PanelSelection = Services.UIManager.Push<Panel_GroupSelection>();
			m_PanelSelection.SetTitle(LocalisationKeys.GroupsSelectGroupInterest);
			// The lambda captures index, so the chosen value is written back into the same slot.
			m_PanelSelection.Initialise(selectionData, delegate(SelectionData selected)
			{
				OnInterestSelected(index, selected);
			});
		}

		private void OnInterestSelected(int index, SelectionData selected)
		{
			if (selected.Result is eInterests result)
			{
				SaveData.Interests[index] = result;
				m_Panel.SetInterest(SaveData.Interests);
				m_Panel.SetSaveInteractable(AllowSaveData());
			}
		}

		/// <summary>
		/// The private flag takes priority; otherwise approval required gives PENDING and no
		/// approval gives OPEN.
		/// </summary>
		private void OnPrivacyAction()
		{
			if (m_Panel.IsPrivateGroup)
			{
				SaveData.Privacy = GroupData.PrivacyState.PRIVATE;
			}
			else
			{
				SaveData.Privacy = ((!m_Panel.IsApprovalRequired) ? GroupData.PrivacyState.OPEN : GroupData.PrivacyState.PENDING);
			}
			m_Panel.SetSaveInteractable(AllowSaveData());
		}

		/// <summary>
		/// With unsaved changes, a popup offers a warning-coloured OK that pops the state and a
		/// Cancel that keeps editing; without changes, the state pops at once.
		/// </summary>
		private void OnCancelAction()
		{
			if (AllowSaveData())
			{
				Panel_GroupPopup.ButtonData ok = Panel_GroupPopup.ButtonData.Ok;
				ok.Action = delegate
				{
					m_OwningManager.PopExact<State_GroupSettings>();
				};
				ok.ColorBackground = Panel_GroupPopup.ButtonData.ColorWarning;
				ok.ColorText = Color.white;
				Panel_GroupPopup.ShowPopup(LocalisationKeys.ChatUnsavedChanges.Localise(), LocalisationKeys.ChatUnsavedChangesQuestion.Localise(), ok, Panel_GroupPopup.ButtonData.Cancel);
			}
			else
			{
				m_OwningManager.PopExact<State_GroupSettings>();
			}
		}

		/// <summary>
		/// Save is ignored when nothing differs from the original.
		/// </summary>
		private void OnSaveAction()
		{
			if (AllowSaveData())
			{
				SaveMetaData().Forget();
			}
		}
	}
}
