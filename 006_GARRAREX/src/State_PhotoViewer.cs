/*
 * Shows the temporary images saved by the capture helper one at a time, letting the user step
 * through them, save the shown one to the device or share it. m_Index selects the image and
 * LoadTexture swaps it into m_Screenshot. m_SavedImages remembers, per index, whether a save
 * succeeded, so the save button stays off for that image. OnExit clears the temporary images, and
 * the state closes itself when maintenance starts or an image fails to load.
 */
using UnityEngine;

using GARRAREX;
using static GARRAREX.Services;
using GARRAREX.Snapshot;
using GARRAREX.UI.Panels;

public class State_PhotoViewer : StateWithStateMachine
{
	private Panel_PhotoViewer								m_Panel;
	private Texture2D										m_Screenshot;
	private int												m_Index;
	private int												m_TotalCount;
	private bool[]											m_SavedImages;

	public State_PhotoViewer()
	{
		Id = "State_PhotoViewer";
	}

	private void OnMaintenanceStatusChanged(bool isInMaintenance)
	{
		if (isInMaintenance)
		{
			OnClosePressed();
		}
	}

	private void DestroyTexture()
	{
		if (m_Screenshot != null)
		{
			UnityEngine.Object.Destroy(m_Screenshot);
			m_Screenshot = null;
		}
	}

	/// <summary>
	/// Loads the image at m_Index and replaces the held texture only on success, so a failed load
	/// leaves the current one in place.
	/// </summary>
	private bool LoadTexture()
	{
		Texture2D screenshot = CaptureHelper.LoadTemporaryImage(m_Index);
		
		if (screenshot != null)
		{
			DestroyTexture();

			m_Screenshot = screenshot;

			return true;
		}

		return false;
	}

	#region GARRAREX.State
	protected override void OnEnter()
    {
		base.OnEnter();

		m_TotalCount = CaptureHelper.TempImageCount;
		// With no temporary images there is nothing to show, so the state closes at once.
		if (m_TotalCount == 0)
		{
			OnClosePressed();
			return;
		}

		// Panel setup and all registrations happen only when an image loads. OnExit checks m_Panel
		// to skip the matching teardown otherwise.
		if (m_Panel == null && LoadTexture())
		{
			m_Panel = UIManager.Push<Panel_PhotoViewer>();
			m_Panel.SetTexture(m_Screenshot, m_Index, m_TotalCount);
			m_Panel.OnClosePressed = OnClosePressed;
			m_Panel.OnUpdateScreenshotPressed = OnUpdateScreenshotPressed;
			m_Panel.OnSaveToDevicePressed = OnSaveToDevicePressed;
			m_Panel.OnSharePhotoPressed = OnSharePhotoPressed;
			m_SavedImages = new bool[m_TotalCount];

			UIManager.TopBarManager.ToggleVisiblity("photo_viewer", false);
			UIManager.NotificationManager.Lock(this);
			MaintenanceMonitor.MaintenanceStatusChangedEventHandler += OnMaintenanceStatusChanged;
			Services.ApplicationBackHandler.RegisterBackDelegate(m_Panel.gameObject, OnClosePressed, true);
		}
	}

	protected override void OnExit()
	{
		base.OnExit();
		DestroyTexture();
		// Temporary images are cleared on every exit, even when no panel was shown.
		CaptureHelper.ClearTemporaryImages();

		if (m_Panel == null)
		{
			return;
		}

		UIManager.TopBarManager.ToggleVisiblity("photo_viewer", true);
		UIManager.NotificationManager.Unlock(this);
		MaintenanceMonitor.MaintenanceStatusChangedEventHandler -= OnMaintenanceStatusChanged;
		Services.ApplicationBackHandler.DeregisterBackDelegate(m_Panel.gameObject);

		UIManager.Pop<Panel_PhotoViewer>();
		m_Panel = null;
	}

	protected override void OnSuspend()
	{
		base.OnSuspend();
		
		m_Panel.Hide(false);
	}

	protected override void OnResume()
	{
		base.OnResume();

		m_Panel.Show(false);
	}
	#endregion

	private void OnClosePressed()
	{
		m_OwningManager.Pop();
	}

	/// <summary>
	/// Moves by offset and wraps around. With 3 images, index 0 with offset -1 gives 2, and index 2
	/// with offset +1 gives 0. A failed load closes the viewer.
	/// </summary>
	private void OnUpdateScreenshotPressed(int offset)
	{
		m_Index += offset;
		if (m_Index < 0)
		{
			m_Index = m_TotalCount - 1;
		}
		else if (m_Index >= m_TotalCount)
		{
			m_Index = 0;
		}

		if (LoadTexture())
		{
			m_Panel.SetTexture(m_Screenshot, m_Index, m_TotalCount);
			// The save button is enabled unless this image was already saved successfully.
			m_Panel.SetBtnSaveToDevice(!m_SavedImages[m_Index]);
		}
		else
		{
			OnClosePressed();
		}
	}

	/// <summary>
	/// Captures the viewer through the UI camera with no filter and no green screen, between the
	/// panel's before- and after-capture calls, so the saved picture is what the screen shows.
	/// </summary>
	private void OnSaveToDevicePressed()
	{
		m_Panel.OnBeforeCapture();

		State_PhotoSnapshot.ePhotoState photoState = State_PhotoSnapshot.ePhotoState.Screenshot;
		CaptureSnapshot.eCameraPostProcessFX currentFilter = CaptureSnapshot.eCameraPostProcessFX.PPFX_0;
		bool greenscreenEnabled = false;
		Texture2D texture = CaptureSnapshot.GenerateSnapshot(photoState, currentFilter, CaptureSnapshot.eCameraToUse.UI, greenscreenEnabled);
		if (texture != null)
		{
			CaptureHelper.SaveImageToDevice(texture, m_Panel.SnapshotTitle, OnSaveToDeviceComplete);
		}
		else
		{
			LogService.LogError("Error : Unable to save screenshot as texture == null");
		}

		m_Panel.OnAfterCapture();
	}

	private void OnSaveToDeviceComplete(bool success)
    {
		// Records the result for the current index; a failure enables the button again.
		m_SavedImages[m_Index] = success;
		m_Panel.SetBtnSaveToDevice(!success);
	}

	private void OnSharePhotoPressed()
	{
		m_Panel.OnBeforeCapture();

		State_PhotoSnapshot.ePhotoState photoState = State_PhotoSnapshot.ePhotoState.Screenshot;
		CaptureSnapshot.eCameraPostProcessFX currentFilter = CaptureSnapshot.eCameraPostProcessFX.PPFX_0;
		bool greenscreenEnabled = false;
		Texture2D texture = CaptureSnapshot.GenerateSnapshot(photoState, currentFilter, CaptureSnapshot.eCameraToUse.UI, greenscreenEnabled);
		if (texture != null)
		{
			CaptureHelper.ShareImage(texture, m_Panel.SnapshotTitle);
		}
		else
		{
			LogService.LogError("Error : Unable to save screenshot as texture == null");
		}

		m_Panel.OnAfterCapture();
    }
}
