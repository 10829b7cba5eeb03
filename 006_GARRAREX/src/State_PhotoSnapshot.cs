/*
 * Runs the photo-taking screen. OnEnter picks a profile, screenshot or apartment panel from the
 * attached mode, wires its buttons to the handlers here and renders a first preview through
 * OnCameraUpdate. Every preview or capture goes through CaptureSnapshot.GenerateSnapshot with the
 * current mode, the panel's filter and the green-screen flag. m_Screenshot holds the preview
 * texture, which this state destroys unless it has handed it off. Green screen and high LOD are
 * toggles that change the camera and the actors' LOD groups; OnExit turns them back off, unlocks
 * notifications, removes the back handler and pops the panel.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

using GARRAREX;
using static GARRAREX.Services;
using GARRAREX.Snapshot;
using GARRAREX.ConfigurationClasses;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;

using Cysharp.Text;

public class State_PhotoSnapshot : State
{
	public enum ePhotoState
	{
		Screenshot          = 0,
		ScreenshotHighRes   = 1,
		Profile             = 2,
		Apartment           = 3
	}

	private Panel_PhotoSnapshot_Base         	m_Panel;
	private Texture2D                     		m_Screenshot;
	/// <summary>
	/// Default mode. AttachData can replace it, and in OnEnter an attached PhotoModeData's State
	/// replaces it again.
	/// </summary>
	private ePhotoState                         m_PhotoState                = ePhotoState.Profile;
	private PhotoModeData						m_Data;
	/// <summary>
	/// Flipped by OnGreenScreenPressed and passed to every snapshot, so captures match the
	/// green-screen view.
	/// </summary>
	private bool 								m_GreenScreenEnabled;
	private bool 								m_HighLODEnabled;
	
	/// <summary>
	/// Camera clear flags, background colour and culling mask are saved when green screen turns on
	/// and written back when it turns off. They hold meaningful values only after an enable.
	/// </summary>
	private Color								m_ClearColorCache 			= Color.white;
	private CameraClearFlags 					m_ClearFlagsCache           = CameraClearFlags.Nothing;
	private int 								m_CullingMaskCache;

	private bool								m_HighResEnabled;
	/// <summary>
	/// Avatar controller whose textures UnloadTexture reduced. RestoreTexture restores them and
	/// clears this field, so it is set only while a share is in progress.
	/// </summary>
	private Brivator.AvakinController 			m_Controller;

	public State_PhotoSnapshot()
	{
		Id = "State_PhotoSnapshot";
	}
	
	/// <summary>
	/// Destroys the held preview and nulls the field, so repeated calls do nothing.
	/// </summary>
	private void DestroyTexture()
	{
		if (m_Screenshot != null)
		{
			Object.Destroy(m_Screenshot);
			m_Screenshot = null;
		}
	}

	/// <summary>
	/// Frees memory before the native share. The full preview is written to temporary storage and
	/// replaced on screen by a copy scaled to a tenth of each side (1920x1080 becomes 192x108). The
	/// avatar's textures are reduced if its controller allows it, and unused assets are unloaded.
	/// RestoreTexture undoes this.
	/// </summary>
	private void UnloadTexture()
    {	
		if(m_Screenshot != null)
        {
			// The store is emptied before saving, and RestoreTexture later loads index 0.
			CaptureHelper.ClearTemporaryImages();
			CaptureHelper.SaveTemporaryImage(m_Screenshot);
            Texture2D textureTmp = CaptureHelper.CompressTexture(m_Screenshot, (int)(m_Screenshot.width * 0.1f), (int)(m_Screenshot.height * 0.1f));

			// The scaled copy is kept in a local first, because DestroyTexture nulls m_Screenshot.
			DestroyTexture();
			
			m_Screenshot = textureTmp;
            m_Panel.AfterCaptureShot(m_Screenshot);
        }
		m_Controller = Services.LifeClient.LiveAvatar.GetComponent<Brivator.AvakinController>();
		if(m_Controller != null && m_Controller.EnableReduceTexture)
        {
			m_Controller.ReduceTextures();
        }
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Runs after sharing: reloads the saved full preview into the panel and restores the avatar
	/// textures that UnloadTexture reduced.
	/// </summary>
	private void RestoreTexture()
	{
		DestroyTexture();

		m_Screenshot = CaptureHelper.LoadTemporaryImage(0);
		m_Panel.AfterCaptureShot(m_Screenshot);
		if(m_Controller != null)
        {
			m_Controller.RestoreTextures();
			m_Controller = null;
        }
	}

	/// <summary>
	/// Decides whether the high-resolution button is shown, using the EnhancedPhotoMode setting's
	/// highres_enabled flag.
	/// </summary>
	private bool HighResolutionEnabled()
    {
		GARRAREX.Services.Configuration.GetValue("EnhancedPhotoMode", out EnhancedPhotoMode conf);
		if (!conf.highres_enabled)
            return false;

		string[] ToCheckArray = null;
		if (ToCheckArray != null && ToCheckArray.Contains(SystemInfo.deviceModel))
			return false;

		return true;
	}

	#region GARRAREX.State
	/// <summary>
	/// Accepts either an ePhotoState or a PhotoModeData. Any other object is ignored and the
	/// earlier values stay.
	/// </summary>
	public override void AttachData(object obj)
	{
		if (obj is ePhotoState)
		{
			m_PhotoState = (ePhotoState)obj;
		}

		if (obj is PhotoModeData)
		{
			m_Data = obj as PhotoModeData;
		}
	}

	protected override void OnEnter()
	{
		// An attached PhotoModeData hides its own panel while this state runs and decides the
		// mode. OnExit shows that panel again.
		if (m_Data != null)
		{
			m_Data.HidePanel();
			m_PhotoState = m_Data.State;
		}

		switch (m_PhotoState)
		{
			case ePhotoState.Profile :
			{
				m_Panel = UIManager.Push<Panel_PhotoSnapshot_Profile>();
				((Panel_PhotoSnapshot_Profile)m_Panel).OnMakeProfilePressed = OnMakeProfilePressed;
			}
			break;
			case ePhotoState.Screenshot:
			case ePhotoState.ScreenshotHighRes:
			{
				// Removing before adding keeps a single subscription if the state is entered
				// again. The XP award for taking a photo then shows through XpIncreaseCallback.
				GARRAREX.Services.XPManager.m_XPIncreaseCallback -= XpIncreaseCallback;
				GARRAREX.Services.XPManager.m_XPIncreaseCallback += XpIncreaseCallback;
				GARRAREX.Services.XPManager.AddXP(GARRAREX.XPManager.eXPcat.avakinlife_xp_reward_photo);
				m_Panel = UIManager.Push<Panel_PhotoSnapshot_Screenshot>();
				Panel_PhotoSnapshot_Screenshot panel = (Panel_PhotoSnapshot_Screenshot)m_Panel;
				panel.OnSaveToDevicePressed = OnSaveToDevicePressed;
				panel.OnSharePhotoPressed = OnSharePhotoPressed;
				panel.OnGreenScreenPressed = OnGreenScreenPressed;
				panel.OnHighResPressed = OnHighResPressed;

				GARRAREX.Services.Configuration.GetValue("EnhancedPhotoMode", out EnhancedPhotoMode conf);
				
				// Passing false avoids an extra render here; the first preview is rendered once
				// further below.
				if (conf.highlod_enabled)
					OnHighLODSelected(false);

				panel.GreenScreenButton.gameObject.SetActive(conf.greenscreen_enabled);
				panel.HighResButton.gameObject.SetActive(HighResolutionEnabled());
			}
			break;
			case ePhotoState.Apartment :
			{
				m_Panel = UIManager.Push<Panel_PhotoSnapshot_Apartment>();
				((Panel_PhotoSnapshot_Apartment)m_Panel).OnMakeApartmentImagePressed = OnMakeApartmentImagePressed;
			}
			break;
			default :
			{	// If we could not identify the current photo state, just exit
				OnClosePressed();
				return;
			}
		}

		m_Panel.SetupFilters(CaptureSnapshot.GetAvailableFilters(false, false));
		m_Panel.OnClosePressed = OnClosePressed;
		m_Panel.OnCameraUpdate = OnCameraUpdate;

		// The panel's filters and callbacks must be in place before this first render, because it
		// reads the panel's current filter.
		OnCameraUpdate();

		if (PhotoModeHelper.HasInstance)
		{
			PhotoModeHelper.Instance.AllowCameraInput = false;
		}

		UIManager.NotificationManager.Lock(this);

		// The back button closes the state, the same as the panel's close button.
		Services.ApplicationBackHandler.RegisterBackDelegate(m_Panel.gameObject, OnClosePressed, true);
	}

	protected override void OnExit()
	{
		// Destroys the preview unless OnMakeApartmentImagePressed has already taken it.
		DestroyTexture();

		UIManager.NotificationManager.Unlock(this);
		Services.ApplicationBackHandler.DeregisterBackDelegate(m_Panel.gameObject);
		// Clears the action set by OnSaveToDevicePressed, so a popup closing later cannot call
		// into this exited state.
		CaptureHelper.OnPopupClosedAction = null;

		// Each active toggle is flipped back, returning the camera settings and LOD groups to how
		// they were before entry.
		if (m_GreenScreenEnabled) 	OnGreenScreenPressed(false);
		if (m_HighLODEnabled) 		OnHighLODSelected(false);

		UIManager.Pop(m_Panel);
		m_Panel = null;
		
		GARRAREX.Services.XPManager.m_XPIncreaseCallback -= XpIncreaseCallback;

		m_Data?.ShowPanel();
	}

	protected override void OnSuspend()
	{
		m_Panel.Hide(false);
	}

	protected override void OnResume()
	{
		m_Panel.Show(false);
	}
	#endregion

	// Event callback functions
	private void OnClosePressed()
	{
		m_OwningManager.Pop();
	}

	/// <summary>
	/// Re-renders the preview through the world camera when the panel reports a camera change and
	/// after each toggle. A null panel means there is nothing to draw into.
	/// </summary>
	private void OnCameraUpdate()
	{
		if (m_Panel == null)
			return;
		
		m_Panel.BeforeCaptureShot();

		Texture2D texture = CaptureSnapshot.GenerateSnapshot(m_PhotoState, m_Panel.CurrentFilter, CaptureSnapshot.eCameraToUse.World, m_GreenScreenEnabled);
		if (texture != null)
		{
			// The capture may hand back the same texture again, refilled; only another one is
			// destroyed.
			if (texture != m_Screenshot)
			{
				DestroyTexture();
			}
			m_Screenshot = texture;
			m_Panel.AfterCaptureShot(m_Screenshot);
		}
		else
		{
			LogService.LogError("Error: texture2D no valid");
		}
	}

	/// <summary>
	/// Captures through the UI camera with the XP effects panel hidden, so the saved picture leaves
	/// out those effects, then saves it to the device.
	/// </summary>
	private void OnSaveToDevicePressed()
	{
		m_Panel.BeforeCaptureShot();
		Panel_Effects feedbackEffects = UIManager.Get<Panel_Effects>();

		if (feedbackEffects != null)
		{
			feedbackEffects.Hide(false);
		}
		
		UIManager.ClearFeedback();
		
		Texture2D texture = CaptureSnapshot.GenerateSnapshot(m_PhotoState, m_Panel.CurrentFilter, CaptureSnapshot.eCameraToUse.UI, m_GreenScreenEnabled);
		if (texture != null)
        {
			// Completion can arrive through the popup-close action or the save callback; both lead
			// to OnSaveImageCompleted.
			CaptureHelper.OnPopupClosedAction = OnSaveImageCompleted;
			CaptureHelper.SaveImageToDevice(texture, m_Panel.SnapshotTitle, OnSaveImageCompleted);
		}
		else
		{
			UIManager.PopSpinner(m_Panel.gameObject);
			LogService.LogError(ZString.Format("Error : Unable to save snapshot of type:{0} as texture == null", m_PhotoState));
		}

		if (feedbackEffects != null)
		{
			feedbackEffects.Show(false);
		}

		// The preview texture is given back to the panel; the saved capture is not kept here.
		m_Panel.AfterCaptureShot(m_Screenshot);
	}

	/// <summary>
	/// Pops the panel's spinner. On success it counts the save and leaves the state; on failure the
	/// screen stays open.
	/// </summary>
	private void OnSaveImageCompleted(bool success)
	{
		UIManager.PopSpinner(m_Panel.gameObject);

		if (success)
		{
			PhotoServiceManager.IncrementScreenshotsSavedCount();

			OnClosePressed();
		}
	}

	/// <summary>
	/// Shares a UI-camera capture. UnloadTexture runs first to cut memory use while the share sheet
	/// is up, and OnShareCompleted brings the full preview back.
	/// </summary>
	private void OnSharePhotoPressed()
	{
		m_Panel.BeforeCaptureShot();
		Texture2D texture = CaptureSnapshot.GenerateSnapshot(m_PhotoState, m_Panel.CurrentFilter, CaptureSnapshot.eCameraToUse.UI, m_GreenScreenEnabled);
		if (texture != null)
		{
			UnloadTexture();
			CaptureHelper.ShareImage(texture, m_Panel.SnapshotTitle, OnShareCompleted);
		}
		else
		{
			LogService.LogError(ZString.Format("Error : Unable to save snapshot of type:{0} as texture == null", m_PhotoState));
		}
		m_Panel.AfterCaptureShot(m_Screenshot);
	}

	/// <summary>
	/// An Unknown result shows an error popup and Shared increments the share count; any other
	/// result is only logged. RestoreTexture runs in every case.
	/// </summary>
	private void OnShareCompleted(NativeShare.ShareResult result, string target)
	{
		LogService.Log("OnShareCompleted: " + result + " target: " + target);
		switch (result)
		{
			case NativeShare.ShareResult.Unknown:
				PopupController.ShowMessage(PopupDataFactory.eButtonType.Confirm,string.Empty,LocalisationKeys.PhotoModeErrorWhenSaving);
				break;
			case NativeShare.ShareResult.Shared:
				PhotoServiceManager.IncrementScreenshotsSharedCount();
				break;
		}

		RestoreTexture();	
	}
	
	/// <summary>
	/// Uploads the current preview as the profile picture under the profile_upload spinner, which
	/// OnProfileUploadCompleted pops.
	/// </summary>
	private void OnMakeProfilePressed()
	{
		if (m_Screenshot != null)
		{
			UIManager.PushSpinner("profile_upload", "");

			Services.ProfilePictureServiceManager.UploadProfilePicture(m_Screenshot, OnProfileUploadCompleted);
		}
		else
		{
			LogService.LogError("Error : Unable to save profile picture as (m_Screenshot == null)");
		}
	}

	/// <summary>
	/// On success it shows feedback and closes. On failure it shows a popup whose confirm button
	/// closes the state.
	/// </summary>
	private void OnProfileUploadCompleted(bool success)
	{
		UIManager.PopSpinner("profile_upload");

		if (success)
		{
			GARRAREX.AutoPortraitTaker.LastPhotoId = string.Empty;
			UIManager.ShowFeedback(Brivator.Localisation.GetText("Feedback_PhotoProfile"));

			OnClosePressed();
		}
		else
        {
			string _locKey = "PhotoModePhotoUploadedKO";

			PopupController.ShowMessage(PopupDataFactory.eButtonType.Confirm, string.Empty, Brivator.Localisation.GetText(_locKey), OnClosePressed);
		}
	}

	/// <summary>
	/// The field is nulled before the texture is passed to the state manager's pop, so OnExit's
	/// DestroyTexture does not destroy the texture that was passed on.
	/// </summary>
	private void OnMakeApartmentImagePressed()
	{
		Texture2D texture = m_Screenshot;
		m_Screenshot = null;
		GARRAREX.Services.GameStateManager.Pop(texture);
	}

	/// <summary>
	/// Toggles high LOD. When on, every renderer in LOD levels 1 and up is deactivated and the
	/// LODGroup is disabled, leaving level 0 in view; when off, both are reactivated. Actors
	/// without a controller or LOD group are skipped.
	/// </summary>
	private void OnHighLODSelected(bool updateCamera)
	{
		m_HighLODEnabled = !m_HighLODEnabled;

		List<PhotoCollider> actors = PhotoModeHelper.Instance.GetActorList();
		for (int i = 0; i < actors.Count; i++)
		{
			if (actors[i].Controller != null)
			{
				LODGroup lodGroup = actors[i].Controller.gameObject.GetComponentInChildren<LODGroup>();
				if (lodGroup != null)
				{
					LOD[] lods = lodGroup.GetLODs();

					// Level 0 is never touched; with a single level, only the group's enabled flag
					// changes.
					if (lods.Length > 1)
					{
						for (int j = 1; j < lods.Length; j++)
						{
							for (int k = 0; k < lods[j].renderers.Length; k++)
							{
								lods[j].renderers[k].gameObject.SetActive(!m_HighLODEnabled);
							}
						}
					}

					lodGroup.enabled = !m_HighLODEnabled;
				}
			}
		}
		
		if (updateCamera)
			OnCameraUpdate();
	}

	/// <summary>
	/// Toggles green screen on the current camera. Turning it on caches clear flags, background
	/// colour and culling mask, then clears to a solid colour and renders only the Actors layer;
	/// turning it off writes the cached values back. In both directions the filter list is swapped,
	/// keeping the current filter if it is in the new list and falling back to index 0 otherwise.
	/// </summary>
	private void OnGreenScreenPressed(bool updateCamera)
	{
		m_GreenScreenEnabled = !m_GreenScreenEnabled;

		Panel_PhotoSnapshot_Screenshot panel = m_Panel as Panel_PhotoSnapshot_Screenshot;
		if (panel != null) panel.ToggleGreenscreen(m_GreenScreenEnabled);

		Camera currentCamera = CameraManager.GetCurrentActiveUnityCamera();
		// With no active camera the flag is forced off, and nothing is cached or re-rendered.
		if (currentCamera == null)
		{
			m_GreenScreenEnabled = false;
			return;
		}

		if (m_GreenScreenEnabled)
		{
			Color ClearColour = new Color(0.12f, 1f, 0, 0);

			m_ClearFlagsCache = currentCamera.clearFlags;
			currentCamera.clearFlags = CameraClearFlags.SolidColor;

			m_ClearColorCache = currentCamera.backgroundColor;
			currentCamera.backgroundColor = ClearColour;

			m_CullingMaskCache = currentCamera.cullingMask;
			// A single-bit mask, so only objects on the Actors layer are drawn.
			currentCamera.cullingMask = 1 << LayerMask.NameToLayer("Actors");

			// Reset filter if we can't use them in green screen mode
			if (m_Panel != null)
			{
				var currentFilter = m_Panel.CurrentFilter;
				var filters = CaptureSnapshot.GetAvailableFilters(true, true);
				if (filters != null && filters.Contains(currentFilter))
				{
					int index = filters.IndexOf(currentFilter);
					m_Panel.SetCurrentFilterIndex(index);
				}
				else
				{
					m_Panel.SetCurrentFilterIndex(0);
				}
				m_Panel.SetupFilters(filters);
			}
			else
				LogService.Log("State_PhotoSnapshot - OnGreenScreenPressed - m_Panel == null");
		}
		else
		{
			currentCamera.clearFlags = m_ClearFlagsCache;
			currentCamera.backgroundColor = m_ClearColorCache;
			currentCamera.cullingMask = m_CullingMaskCache;
			
			if (m_Panel != null)
			{
				var currentFilter = m_Panel.CurrentFilter;
				var filters = CaptureSnapshot.GetAvailableFilters(false, true);
				m_Panel.SetupFilters(filters);
				if (filters != null && filters.Contains(currentFilter))
				{
					int index = filters.IndexOf(currentFilter);
					m_Panel.SetCurrentFilterIndex(index);
				}
				else
				{
					m_Panel.SetCurrentFilterIndex(0);
				}
			}
			else
				LogService.Log("State_PhotoSnapshot - OnGreenScreenPressed - m_Panel == null");
		}

		if (updateCamera)
			OnCameraUpdate();
	}

	/// <summary>
	/// Switches the mode between Screenshot and ScreenshotHighRes and re-renders, so the next
	/// capture uses that mode.
	/// </summary>
	private void OnHighResPressed()
    {
		m_HighResEnabled = !m_HighResEnabled;
		if(m_HighResEnabled)
			m_PhotoState = ePhotoState.ScreenshotHighRes;
		else
			m_PhotoState = ePhotoState.Screenshot;

		OnCameraUpdate();
	}

	/// <summary>
	/// Shows the earned XP in the effects panel, pushing the panel first if it is not open. Awards
	/// that are not visible show nothing.
	/// </summary>
	private void XpIncreaseCallback(int xpEarned, bool visible)
	{
		if (visible)
		{
			Panel_Effects feedbackEffects = UIManager.Get<Panel_Effects>();
			if (feedbackEffects == null)
			{
				feedbackEffects = UIManager.Push<Panel_Effects>();
			}

			feedbackEffects.SpawnXp(xpEarned);
		}
	}
}
