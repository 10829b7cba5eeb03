/*
 * Shows the new-avatar screen with a female and a male preview avatar side by side. Picking one
 * moves it forward, pulls the other back and plays a random greeting animation on the picked one.
 * Create saves the picked preview's config as a new avatar, then either rebuilds the shared
 * editable from the user's current config or resets it and shows an error. Both outcomes end by
 * calling OnBack from the EditAvakinStateData given to AttachData, which must be attached before
 * entry because OnEnter reads its Editable.
 */
using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using GARRAREX;
using GARRAREX.UI;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using Brivator;
using UnityEngine;

public class State_EditAvakinCreate : State
{
	public State_EditAvakinCreate()
	{
		base.Id = IdKey;
	}

	/// <summary>
	/// Only EditAvakinStateData is accepted; null or any other type leaves m_Data unchanged.
	/// </summary>
	public override void AttachData(object obj)
	{
		if (obj != null)
		{
			State_EditAvakin.EditAvakinStateData editAvakinStateData = obj as State_EditAvakin.EditAvakinStateData;
			if (editAvakinStateData != null)
			{
				this.m_Data = editAvakinStateData;
			}
		}
	}

	protected override void OnEnter()
	{
		// The focus setting is looked up by name, and the camera focus is changed only if that
		// setting is found.
		CameraFocusSetting cameraFocusSetting = EAConstants.ItemPickerSettings.Find((CameraFocusSetting x) => x.Name.Equals("_INVALID"));
		if (cameraFocusSetting != null)
		{
			cameraFocusSetting.SetCameraFocus(CameraSystem2.eCameraType.Frontend, CameraFocusSetting.eFocus.CenteredZoomRaised);
		}
		Services.CameraManager.EnableFrontendStandardCameraMovement(false);
		Services.UIManager.NotificationManager.Lock(this);
		Services.UIManager.TopBarManager.ToggleVisiblity("Create", false);
		this.m_Panel = Services.UIManager.Push<Panel_EditAvakinCreate>(null, eShowType.SHOW, eLetterboxStyle.NONE, "", false);
		this.m_Panel.OnBackPressed = new Action(this.OnBackPressed);
		this.m_Panel.OnFemalePressed = new Action(this.OnFemalePressed);
		this.m_Panel.OnMalePressed = new Action(this.OnMalePressed);
		this.m_Panel.OnCreatePressed = new Action(this.OnCreatePressed);
		this.m_Panel.ToggleFemaleSelection(this.m_SelectingFemale);
		this.m_Panel.ToggleMaleSelection(!this.m_SelectingFemale);
		// The existing editable avatar is hidden while the previews are shown and re-enabled in
		// OnExit.
		this.m_Data.Editable.Controller.gameObject.SetActive(false);
		this.m_FemaleAvakin = new UIAvakin();
		this.m_FemaleAvakin.GenerateAvakin(true, true, null, null, true);
		this.m_MaleAvakin = new UIAvakin();
		this.m_MaleAvakin.GenerateAvakin(false, true, null, null, true);
		// With female selected, the female preview moves to (-0.32, 0, -0.1) and the male to
		// (0.32, 0, -0.8); the deselected one sits further back on z.
		this.m_FemaleAvakin.SetPositionTo(0.25f, this.m_SelectingFemale ? State_EditAvakinCreate.FemaleSelectedPos : State_EditAvakinCreate.FemaleDeselectedPos);
		this.m_MaleAvakin.SetPositionTo(0.25f, this.m_SelectingFemale ? State_EditAvakinCreate.MaleDeselectedPos : State_EditAvakinCreate.MaleSelectedPos);
		Services.ApplicationBackHandler.RegisterBackDelegate(this.m_Panel.gameObject, new ApplicationBackHandler.OnBackPressedDelegate(this.OnBackPressed), false);
	}

	protected override void OnExit()
	{
		Services.CameraManager.EnableFrontendStandardCameraMovement(true);
		this.m_FemaleAvakin.DeleteAvakin();
		this.m_MaleAvakin.DeleteAvakin();
		this.m_Data.Editable.Controller.gameObject.SetActive(true);
		Services.UIManager.NotificationManager.Unlock(this);
		Services.UIManager.TopBarManager.ToggleVisiblity("Create", true);
		if (this.m_Panel != null)
		{
			Services.ApplicationBackHandler.DeregisterBackDelegate(this.m_Panel.gameObject, false);
			Services.UIManager.Pop(this.m_Panel, true);
			this.m_Panel = null;
		}
	}

	protected override void OnResume()
	{
		this.m_Panel.Show(false);
	}

	protected override void OnSuspend()
	{
		this.m_Panel.Hide(false, false);
	}

	private void SwapGender(bool isFemale)
	{
		// Pressing the gender that is already selected skips the move and animation but still
		// sends the metric.
		if (isFemale != this.m_SelectingFemale)
		{
			this.m_SelectingFemale = isFemale;
			if (this.m_SelectingFemale)
			{
				// Random.Range with int arguments excludes the upper bound, so the index runs from
				// 0 to Count - 1.
				this.m_FemaleAvakin.PlayAnimation(State_EditAvakinCreate.m_SelectionAnimationList[UnityEngine.Random.Range(0, State_EditAvakinCreate.m_SelectionAnimationList.Count)], false);
			}
			else
			{
				this.m_MaleAvakin.PlayAnimation(State_EditAvakinCreate.m_SelectionAnimationList[UnityEngine.Random.Range(0, State_EditAvakinCreate.m_SelectionAnimationList.Count)], false);
			}
			this.m_FemaleAvakin.SetPositionTo(0.25f, this.m_SelectingFemale ? State_EditAvakinCreate.FemaleSelectedPos : State_EditAvakinCreate.FemaleDeselectedPos);
			this.m_MaleAvakin.SetPositionTo(0.25f, this.m_SelectingFemale ? State_EditAvakinCreate.MaleDeselectedPos : State_EditAvakinCreate.MaleSelectedPos);
			this.m_Panel.ToggleFemaleSelection(this.m_SelectingFemale);
			this.m_Panel.ToggleMaleSelection(!this.m_SelectingFemale);
		}
		new GARRAREX.Metrics.EditAvakinEditAvakin(this.m_SelectingFemale ? "GenderFemale" : "GenderMale", Services.User.NewAccount).Send();
	}

	public void OnBackPressed()
	{
		if (this.m_Data != null)
		{
			this.m_Data.OnBack.AttemptInvoke();
		}
	}

	public void OnFemalePressed()
	{
		this.SwapGender(true);
	}

	public void OnMalePressed()
	{
		this.SwapGender(false);
	}

	public void OnCreatePressed()
	{
		// The config is taken from whichever preview is currently selected.
		AvakinConfig avakinConfig = this.m_SelectingFemale ? this.m_FemaleAvakin.Controller.m_AvakinConfig : this.m_MaleAvakin.Controller.m_AvakinConfig;
		this.m_FemaleAvakin.StopAnimation();
		this.m_MaleAvakin.StopAnimation();
		this.CreateAvakinAsync(avakinConfig).Forget();
	}

	/// <summary>
	/// Generates a new editable from the existing controller and saves it. On success the shared
	/// Editable is rebuilt from the front-end avatar and current config, and Hub_ChangeAvakin
	/// completes when the user has more than one config. On failure the new editable is kept but
	/// reset to the current config, root outfits reload when the avatar count differs from the
	/// outfit limit, and an error popup is shown.
	/// </summary>
	private async UniTaskVoid CreateAvakinAsync(AvakinConfig config)
	{
		Services.UIManager.PushSpinner("Saving", "", null);
		EditableAvakin editableAvakin = await EditableAvakin.GenerateAsync(this.m_Data.Editable.Controller, config);
		editableAvakin.ChangeAvakin(config, true);
		if (await editableAvakin.SaveAvakinAsync() == EditableAvakin.SaveResults.Success)
		{
			this.m_Data.Editable = await EditableAvakin.GenerateAsync(FrontendController.FrontEndAvatar.Avakin, Services.User.CurrentConfig);
			if (Services.User.Configs.Count > 1)
			{
				Hub.CompleteChallenge("Hub_ChangeAvakin", true);
			}
			Services.Main.OnDemandManager.ShowPlacement(OnDemandManager.ePlacement.EditAvakin, false, null);
		}
		else
		{
			this.m_Data.Editable = editableAvakin;
			await this.m_Data.Editable.Reset(Services.User.CurrentConfig);
			GARRAREX.ConfigurationClasses.ObjectLimitEntry objectLimitEntry;
			Services.Configuration.GetValue<GARRAREX.ConfigurationClasses.ObjectLimitEntry>("ObjectLimitEntry", out objectLimitEntry);
			if (Services.User.AvakinCount != objectLimitEntry.outfit)
			{
				await Services.User.LoadRootOutfitConfigsAsync();
			}
			PopupController.Show(PopupDataFactory.GetMessage(PopupDataFactory.eButtonType.Confirm, LocalisationKeys.Error.Localise(), LocalisationKeys.GenericErrorShort.Localise(), null, null, false));
		}
		// Reached on both paths, so the spinner is always popped and the screen is left through
		// OnBack.
		Services.UIManager.PopSpinner("Saving");
		this.m_Data.OnBack.AttemptInvoke();
	}

	private const string IdKey = "State_EditAvakinCreate";

	private Panel_EditAvakinCreate m_Panel;

	private State_EditAvakin.EditAvakinStateData m_Data;

	private UIAvakin m_FemaleAvakin;

	private UIAvakin m_MaleAvakin;

	/// <summary>
	/// Female is preselected on entry.
	/// </summary>
	private bool m_SelectingFemale = true;

	private static Vector3 FemaleSelectedPos = new Vector3(-0.32f, 0f, -0.1f);

	private static Vector3 FemaleDeselectedPos = new Vector3(-0.32f, 0f, -0.8f);

	private static Vector3 MaleSelectedPos = new Vector3(0.32f, 0f, -0.1f);

	private static Vector3 MaleDeselectedPos = new Vector3(0.32f, 0f, -0.8f);

	/// <summary>
	/// SwapGender picks one of these at random each time the selection changes.
	/// </summary>
	private static readonly List<string> m_SelectionAnimationList = new List<string>
	{
		"action_wave/wave_action",
		"mood/mood_ecstatic_jump",
		"action_supnod/nod_action",
		"emote_agree/agree_emote"
	};
}
