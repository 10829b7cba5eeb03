using System;
using GARRAREX;
using UnityEngine;

/// <summary>
/// The screen recorder's shared part: the recording state and its event, the overlay, and whether
/// this device may record. Each platform's recorder derives from it and does the capture; this
/// base records nothing itself.
/// </summary>
public abstract class ScreenRecordingBaseClass : MonoBehaviour
{
	const string k_EnabledPref = "VideoRecordingEnabled";

	/// <summary>
	/// Hears true when recording starts and false when it stops.
	/// </summary>
	public static event Action<bool> RecordingStateChangedEventHandler;

	/// <summary>
	/// The settings page that shows the recording switch; called when that switch changes.
	/// </summary>
	public Action RefreshSettingsEvent;

	bool m_IsRecording;
	bool m_OverlayVisible;

	public bool IsRecording
	{
		get { return m_IsRecording; }
		protected set
		{
			if (m_IsRecording != value)
			{
				m_IsRecording = value;
				RecordingStateChangedEventHandler?.Invoke(value);
			}
		}
	}

	protected virtual void Awake()
	{
		ServiceLocator.Instance.RegisterInstance<ScreenRecordingBaseClass>(this);
	}

	protected virtual void OnDestroy()
	{
		ServiceLocator.Instance.UnregisterInstance<ScreenRecordingBaseClass>(this);
	}

	/// <summary>
	/// Whether the player has recording switched on for this device (on unless switched off);
	/// with checkSetting false only whether the device has a screen to record.
	/// </summary>
	public static bool VideoRecordingEnabledForDevice(bool checkSetting)
	{
		if (SystemInfo.graphicsDeviceType == UnityEngine.Rendering.GraphicsDeviceType.Null)
		{
			return false;
		}
		return !checkSetting || PlayerPrefs.GetInt(k_EnabledPref, 1) == 1;
	}

	public abstract bool DeviceIsCapableOfRecordingVideo();

	public abstract bool EnabledForPlatform();

	public bool OverlayIsVisible()
	{
		return m_OverlayVisible;
	}

	/// <summary>
	/// Turns recording on for this device and shows the recording overlay.
	/// </summary>
	public virtual void PlatformEnableVideoRecording()
	{
		PlayerPrefs.SetInt(k_EnabledPref, 1);
		m_OverlayVisible = true;
		RefreshSettingsEvent?.Invoke();
	}

	/// <summary>
	/// Hides the overlay and stops any recording.
	/// </summary>
	public virtual void CloseOverlay()
	{
		m_OverlayVisible = false;
		IsRecording = false;
	}
}
