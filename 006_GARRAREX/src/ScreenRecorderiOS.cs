using GARRAREX;
using UnityEngine;

/// <summary>
/// The iOS screen recorder (ReplayKit on the device). The recording overlay's buttons arrive as
/// "record", "stop" and "play" and move it between idle, recording and playing back the last
/// recording (which needs one to have been made); recording state reaches the game through the
/// base class. Only an iPhone player can record.
/// </summary>
public class ScreenRecorderiOS : ScreenRecordingBaseClass
{
	private static ScreenRecorderiOS s_Instance;
	private bool m_HasRecording;
	private bool m_Playing;

	protected override void Awake()
	{
		base.Awake();
		s_Instance = this;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (s_Instance == this)
		{
			s_Instance = null;
		}
	}

	public override bool DeviceIsCapableOfRecordingVideo()
	{
		return Application.platform == RuntimePlatform.IPhonePlayer && VideoRecordingEnabledForDevice(false);
	}

	public override bool EnabledForPlatform()
	{
		return Application.platform == RuntimePlatform.IPhonePlayer;
	}

	public static void RecordOverlayCallback(string command)
	{
		if (s_Instance == null)
		{
			LogService.LogWarning("ScreenRecorderiOS: no recorder for overlay command " + command);
			return;
		}
		s_Instance.OnOverlayCommand(command);
	}

	private void OnOverlayCommand(string command)
	{
		switch (command)
		{
			case "record":
				m_Playing = false;
				IsRecording = true;
				break;
			case "stop":
				if (IsRecording)
				{
					m_HasRecording = true;
				}
				IsRecording = false;
				m_Playing = false;
				break;
			case "play":
				m_Playing = m_HasRecording && !IsRecording;
				break;
			default:
				LogService.LogWarning("ScreenRecorderiOS: unknown overlay command " + command);
				return;
		}
		LogService.Log("ScreenRecorderiOS: " + command + (IsRecording ? " -> recording" : m_Playing ? " -> playing" : " -> idle"));
	}
}
