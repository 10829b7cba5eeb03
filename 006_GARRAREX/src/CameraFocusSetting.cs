using AvakinBody;
using CameraSystem2;

/// <summary>
/// How one camera frames the avatar for a slot: tween time, distance, height, pitch and screen
/// offset, and an optional forced yaw (e.g. to look at the back). Name is the slot's name, which
/// is what the tables in EAConstants are searched by.
/// </summary>
public class CameraFocusSetting
{
	/// <summary>
	/// Where the avatar sits on screen. The Centered kinds put it in the middle (no screen offset);
	/// the others shift it by the setting's offset, clear of the panel beside it.
	/// </summary>
	public enum eFocus
	{
		Centered,
		CenteredZoom,
		CenteredZoomRaised,
		EditAvakinFront,
		ItemPicker,
		Shop,
		SignUp
	}

	private readonly AvakinEnums.eSlots m_Slot;
	private readonly float m_TweenTime;
	private readonly float m_Distance;
	private readonly float m_Height;
	private readonly float m_Pitch;
	private readonly float m_Offset;
	private readonly bool m_ForceYaw;
	private readonly float m_YawAngle;

	public CameraFocusSetting(AvakinEnums.eSlots slot, float tweenTime, float distance, float height, float pitch, float offset, bool forceYaw, float yawAngle)
	{
		m_Slot = slot;
		m_TweenTime = tweenTime;
		m_Distance = distance;
		m_Height = height;
		m_Pitch = pitch;
		m_Offset = offset;
		m_ForceYaw = forceYaw;
		m_YawAngle = yawAngle;
	}

	public string Name => AvakinEnums.GetName(m_Slot);

	/// <summary>
	/// Tweens the camera of that type to this framing. Nothing happens when no such camera is
	/// registered.
	/// </summary>
	public void SetCameraFocus(eCameraType cameraType, eFocus focus)
	{
		ICameraBase camera = GARRAREX.Services.CameraManager.GetCamera(cameraType);
		if (camera == null)
		{
			return;
		}
		CameraSetting setting = camera.CloneCurrentCameraSettings();
		setting.Distance = m_Distance;
		setting.Height = m_Height;
		setting.ForcePitchToAlign = true;
		setting.ForcePitchAngle = m_Pitch;
		setting.ForceYawToAlign = m_ForceYaw;
		if (m_ForceYaw)
		{
			setting.ForceYawAngle = m_YawAngle;
		}
		bool centered = focus == eFocus.Centered || focus == eFocus.CenteredZoom || focus == eFocus.CenteredZoomRaised;
		setting.Offset = centered ? 0f : m_Offset;
		if (m_TweenTime <= 0f)
		{
			camera.SnapTween(setting);
		}
		else
		{
			camera.StartTweenTimeBased(m_TweenTime, setting);
		}
	}
}
