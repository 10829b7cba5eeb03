/*
 * Runs the wardrobe step of avatar editing. It shows a fixed number of look slots, previews a
 * chosen look on the editable avatar, and lets the user equip, save or delete looks. AttachData
 * must supply the edit data before OnEnter. OnEnter clones the avatar's config as a baseline:
 * every preview is merged onto it, and OnExit restores it. Selecting a cell sets m_CurrentConfig,
 * and OnConfigChanged then re-applies the preview and updates the name, delete and equip controls.
 * Equipping replaces the baseline and saves the avatar, saving hands the shared data to the save
 * state, and deleting removes the look and rebuilds the slots.
 */
using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using GARRAREX;
using GARRAREX.ConfigurationClasses;
using GARRAREX.Metrics;
using static GARRAREX.Services;
using static GARRAREX.StateMachine;
using GARRAREX.UI;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using Brivator;
using UnityEngine;

public class State_EditAvakinWardrobe : State
{
	private const string IdKey = "State_EditAvakinWardrobe";

	public const string MaleDefault = "{\"version\":\"1.05\",\"name\":\"Male Avakin\",\"character\":\"male01\",\"headscale\":\"(1.000,1.000,1.000)\",\"FaceDetails\":[]}";

	public const string FemaleDefault = "{\"version\":\"1.05\",\"name\":\"Female Avakin\",\"character\":\"female01\",\"headscale\":\"(1.000,1.000,1.000)\",\"FaceDetails\":[]}";

	private const float RightPanelSpacing = 16f;

	private const float RightPanelSize = 840f;

	private const float PixelCameraRatio = 0.0010227272f;

	private Panel_EditAvakinWardrobe m_Panel;

	/// <summary>
	/// Shared with the states pushed from here. OnSavePressed writes Outfit and EntryConfig into it
	/// before handing it on.
	/// </summary>
	private State_EditAvakin.EditAvakinStateData m_Data;

	/// <summary>
	/// Baseline avatar config: each preview merge starts from it, and OnExit restores it. Only
	/// OnNextPressed replaces it.
	/// </summary>
	private AvakinConfig m_OriginalConfig;

	/// <summary>
	/// Look that matched the avatar on entry, or after the last equip. CheckApplyButton compares
	/// against it.
	/// </summary>
	private OutfitConfig m_EntryConfig;

	private OutfitConfig m_CurrentConfig;

	private List<WardrobeCellData> m_CellData;

	public State_EditAvakinWardrobe()
	{
		base.Id = IdKey;
	}

	/// <summary>
	/// Any other object type is ignored, leaving m_Data as it was.
	/// </summary>
	public override void AttachData(object obj)
	{
		if (obj is State_EditAvakin.EditAvakinStateData data)
		{
			m_Data = data;
		}
	}

	protected override void OnEnter()
	{
		m_Panel = UIManager.Push<Panel_EditAvakinWardrobe>();
		m_Panel.OnBackPressed = OnBackPressed;
		m_Panel.OnNextPressed = OnNextPressed;
		m_Panel.OnDeletePressed = OnDeletePressed;
		m_Panel.OnSavePressed = OnSavePressed;
		m_Panel.CellHandling = CellHandling;
		m_Panel.Initialise();
		global::GARRAREX.Services.ApplicationBackHandler.RegisterBackDelegate(m_Panel.gameObject, OnBackPressed);
		UIManager.TopBarManager.ToggleVisiblity("Wardrobe", toggle: false);
		global::GARRAREX.Services.UIManager.NotificationManager.Lock(this);
		// Cloned before Refresh so the placeholder slots can read its gender.
		m_OriginalConfig = m_Data.Editable.ModifiableConfig.Clone();
		Refresh();
		// Refresh has just run FindCurrentLook, so this holds the look the avatar already wears,
		// or null.
		m_EntryConfig = m_CurrentConfig?.Clone();
		OnConfigChanged();
		// When no setting with this name exists, the camera is left untouched.
		CameraFocusSetting cameraFocusSetting = EAConstants.ItemPickerSettings.Find((CameraFocusSetting x) => x.Name.Equals("_INVALID"));
		if (cameraFocusSetting != null)
		{
			CameraSystem2.ICameraBase camera = CameraManager.GetCamera(CameraSystem2.eCameraType.Frontend);
			// The screen width cancels out, so the offset is always (840 + 16) = 856 pixels times
			// PixelCameraRatio.
			float screenOffset = (global::GARRAREX.Services.UIManager.ScreenSize.x - (global::GARRAREX.Services.UIManager.ScreenSize.x - (RightPanelSize + RightPanelSpacing))) * PixelCameraRatio;
			camera.SetFocusAndScreenOffset(true, cameraFocusSetting, CameraFocusSetting.eFocus.EditAvakinFront, screenOffset);
		}
	}

	protected override void OnExit()
	{
		UIManager.TopBarManager.ToggleVisiblity("Wardrobe", toggle: true);
		global::GARRAREX.Services.UIManager.NotificationManager.Unlock(this);
		// Discards any unequipped preview by returning the avatar to the baseline.
		m_Data.Editable.ChangeAvakin(m_OriginalConfig);
		m_Data.Editable.SetPosition(Vector3.zero);
		if (m_Panel != null)
		{
			global::GARRAREX.Services.ApplicationBackHandler.DeregisterBackDelegate(m_Panel.gameObject);
			UIManager.Pop(m_Panel);
			m_Panel = null;
		}
	}

	protected override void OnResume()
	{
		m_Panel.Show();
		// Rebuilt on resume because the save state may have changed the user's looks.
		Refresh();
		OnConfigChanged();
		m_Data.Editable.Controller.gameObject.SetActive(value: true);
	}

	protected override void OnSuspend()
	{
		m_Panel.Hide(showAnimation: false, shouldDestroy: false);
	}

	private void Refresh()
	{
		FindCurrentLook();
		m_Panel.SetSave(m_CurrentConfig != null && !string.IsNullOrEmpty(m_CurrentConfig.JWT));
		List<OutfitConfig> looksForGender = global::GARRAREX.Services.User.GetLooksForGender(m_Data.Editable.ModifiableConfig.Gender);
		global::GARRAREX.Services.Configuration.GetValue<ObjectLimitEntry>("ObjectLimitEntry", out var value);
		if (value == null)
		{
			value = new ObjectLimitEntry();
		}
		// Half the configured look limit; a limit of 10 gives 5 slots.
		int cellCount = value.looks / 2;
		if (m_CellData == null)
		{
			m_CellData = new List<WardrobeCellData>(cellCount);
		}
		m_CellData.Clear();
		for (int i = 0; i < cellCount; i++)
		{
			// Slots past the user's looks become placeholders named "Empty", whose Id is the slot
			// index as text.
			if (i < looksForGender.Count)
			{
				m_CellData.Add(new WardrobeCellData
				{
					Look = looksForGender[i]
				});
			}
			else
			{
				m_CellData.Add(new WardrobeCellData
				{
					Look = new OutfitConfig
					{
						Id = i.ToString(),
						Gender = m_OriginalConfig.Gender,
						Name = "Empty"
					}
				});
			}
		}
		int startIndex = 0;
		if (m_CurrentConfig != null)
		{
			// FindIndex yields -1 when the current look is not among the slots, and that value is
			// passed to Reload as is.
			startIndex = m_CellData.FindIndex((WardrobeCellData x) => x.Look.Id == m_CurrentConfig.Id);
		}
		m_Panel.Reload(m_CellData, startIndex).Forget();
	}

	private void FindCurrentLook()
	{
		m_CurrentConfig = null;
		// The first stored look that DoesOutfitMatch the avatar's config wins.
		for (int i = 0; i < global::GARRAREX.Services.User.LookConfigs.Count; i++)
		{
			if (m_Data.Editable.ModifiableConfig.DoesOutfitMatch(global::GARRAREX.Services.User.LookConfigs[i]))
			{
				m_CurrentConfig = global::GARRAREX.Services.User.LookConfigs[i];
				break;
			}
		}
	}

	private void CellHandling(WardrobeCell cell, int index)
	{
		cell.name = m_CellData[index].Look.Id;
		cell.Initialise(m_CellData[index].Look);
		cell.OnPressed = OnCellPressed;
		// Cells are matched to the selection by Id, so the highlight survives a reload.
		cell.ToggleSelected(m_CurrentConfig != null && m_CellData[index].Look.Id == m_CurrentConfig.Id);
	}

	private void OnCellPressed(OutfitConfig config)
	{
		// Pressing the already selected cell does nothing.
		if (m_CurrentConfig != null && m_CurrentConfig.Id == config.Id)
		{
			return;
		}
		if (m_CurrentConfig != null)
		{
			WardrobeCell previousCell = m_Panel.GetCell(m_CurrentConfig.Id);
			if (previousCell != null)
			{
				previousCell.ToggleSelected(isSelected: false);
			}
		}
		m_CurrentConfig = config;
		WardrobeCell selectedCell = m_Panel.GetCell(m_CurrentConfig.Id);
		if (selectedCell != null)
		{
			selectedCell.ToggleSelected(isSelected: true);
		}
		OnConfigChanged();
		m_Panel.SetSave(save: true);
		// A look with no JWT, such as a placeholder slot, goes straight to saving with no extra
		// press.
		if (string.IsNullOrEmpty(m_CurrentConfig.JWT))
		{
			OnSavePressed();
		}
	}

	private void SetupUI()
	{
		m_Panel.SetName((m_CurrentConfig != null) ? m_CurrentConfig.Name : Localisation.GetText("EditAvakin_SelectOutfit"));
		m_Panel.SetDelete(m_CurrentConfig != null && !string.IsNullOrEmpty(m_CurrentConfig.JWT));
	}

	private void CheckApplyButton()
	{
		bool active = false;
		// With no look matched on entry, any selected look with a JWT can be equipped. Otherwise
		// the selection must differ by Id from the entry look.
		if (m_EntryConfig == null)
		{
			if (m_CurrentConfig != null && !string.IsNullOrEmpty(m_CurrentConfig.JWT))
			{
				active = true;
			}
		}
		else if (m_CurrentConfig != null && !string.IsNullOrEmpty(m_CurrentConfig.JWT))
		{
			active = m_EntryConfig.Id != m_CurrentConfig.Id;
		}
		m_Panel.SetEquip(active);
	}

	private void OnConfigChanged()
	{
		if (m_CurrentConfig != null && !string.IsNullOrEmpty(m_CurrentConfig.JWT))
		{
			// The merge starts from the baseline rather than the previous preview. A selection
			// without a JWT leaves the current preview as it is.
			m_Data.Editable.UpdateConfig(m_OriginalConfig);
			m_Data.Editable.MergeOutfitOntoThis(m_CurrentConfig);
		}
		SetupUI();
		CheckApplyButton();
	}

	private void OnNextPressed()
	{
		if (m_CurrentConfig != null && !string.IsNullOrEmpty(m_CurrentConfig.JWT))
		{
			m_Data.Editable.UpdateConfig(m_OriginalConfig);
			m_Data.Editable.MergeOutfitOntoThis(m_CurrentConfig);
			// The merged result becomes the new baseline, so OnExit keeps the equipped outfit.
			m_OriginalConfig = m_Data.Editable.ModifiableConfig.Clone();
			m_EntryConfig = m_CurrentConfig.Clone();
			// One metrics event per item, all sharing this id so they can be grouped as a single
			// equip.
			string sourceGuid = Guid.NewGuid().ToString();
			foreach (ItemDetails item in m_CurrentConfig.Items)
			{
				new EditAvakinLookEquipped(m_Data.Editable.ModifiableConfig.Gender, sourceGuid).SetItemId(item.ItemId).Send();
			}
			CheckApplyButton();
			SaveAvakin().Forget();
		}
	}

	private async UniTask SaveAvakin()
	{
		UIManager.PushSpinner("Saving");
		// A failed save is only logged; the spinner is popped either way.
		if (await m_Data.Editable.SaveAvakinAsync() != EditableAvakin.SaveResults.Success)
		{
			LogService.LogError("Problem trying to save modified avakin.");
		}
		UIManager.PopSpinner("Saving");
	}

	private void OnSavePressed()
	{
		// Assumes a current look exists. Outfit is null for a look without a JWT, which the save
		// state receives in place of an existing look.
		m_Data.Outfit = ((!string.IsNullOrEmpty(m_CurrentConfig.JWT)) ? m_CurrentConfig : null);
		m_Data.EntryConfig = m_OriginalConfig;
		if (!string.IsNullOrEmpty(m_CurrentConfig.JWT))
		{
			// Overwriting a look that has a JWT needs a confirmation first; the save state is
			// pushed only on the "yes" delegate.
			PopupController.Show(PopupDataFactory.GetMessage(PopupDataFactory.eButtonType.NoYes, Localisation.GetText("Warning"), Localisation.GetText("Wardrobe_SaveConfirm"), delegate
			{
				m_OwningManager.Push<State_EditAvakinWardrobeSave>(m_Data);
			}));
		}
		else
		{
			m_OwningManager.Push<State_EditAvakinWardrobeSave>(m_Data);
		}
	}

	private void OnDeletePressed()
	{
		if (m_CurrentConfig != null && !string.IsNullOrEmpty(m_CurrentConfig.JWT))
		{
			PopupController.Show(PopupDataFactory.GetMessage(PopupDataFactory.eButtonType.NoYes, LocalisationKeys.Warning.Localise(), LocalisationKeys.AreYouSureDeleteOutfit.Localise(), delegate
			{
				DeleteOutfitAsync().Forget();
			}));
		}
	}

	private async UniTask DeleteOutfitAsync()
	{
		UIManager.PushSpinner("DeleteOutfit");
		// The remove request is issued before the image deletion is awaited, so both can be in
		// flight; its completion is awaited afterwards.
		IWebRequest request = WebServices.RemoveObject(WebServices.Type.Look, m_CurrentConfig.Id);
		await PhotoServiceManager.DeleteImage(m_CurrentConfig.ImageId);
		await request.ToUniTask();
		UIManager.PopSpinner("DeleteOutfit");
		// Local removal happens only after both awaits finish. The selection is then cleared, the
		// baseline restored, and the slots rebuilt, which may re-select a matching look.
		global::GARRAREX.Services.User.DeleteLook(m_CurrentConfig);
		m_CurrentConfig = null;
		m_Data.Editable.ChangeAvakin(m_OriginalConfig);
		Refresh();
		OnConfigChanged();
	}

	private void OnBackPressed()
	{
		// No-op when no data was attached or no OnBack handler is set.
		m_Data?.OnBack.AttemptInvoke();
	}
}
