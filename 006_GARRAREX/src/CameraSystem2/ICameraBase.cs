/*
 * Declares the members through which other code reads and drives one camera. These cover its
 * framing values (distance, height, yaw, pitch, roll), a stack of camera modes, tweens and snaps,
 * forwarded mouse and key input, and access to the transforms and components behind it. Callers
 * that hold only this interface change the camera through these members alone. Every member added
 * here must be provided by each implementing class.
 */
using UnityEngine;

namespace CameraSystem2
{
	/// <summary>
	/// One registered camera as the camera manager and the states see it: its settings, its mode
	/// stack, tweens and snaps. CameraBase is the implementation.
	/// </summary>
	public interface ICameraBase
	{
		string Name { get; }
		bool DoingTween { get; }
		float ZoomFactor { get; set; }
		float ForceXRotationTargetAngle { get; }
		float ForceYRotationTargetAngle { get; }
		bool ForceYawAlign { get; }
		bool ForcePitchAlign { get; }
		float FalloffDuration { get; }
		float FalloffTime { get; set; }
		/// <summary>
		/// This is set-only, so callers can raise the flag but cannot read it back through this
		/// interface.
		/// </summary>
		bool ForceRefreshOffset { set; }
		LayerMask HitsLayerMask { get; }
		CameraPhysical PhysicalCamera { get; }
		eCameraType CameraType { get; }
		float Distance { get; set; }
		float Height { get; set; }
		float Roll { get; set; }
		float Pitch { get; set; }
		float Yaw { get; set; }
		Transform m_Target { get; set; }
		Transform m_Transform { get; set; }
		CameraSetting TargetCameraSettings { get; set; }
		CameraSetting CurrentCameraSettings { get; set; }
		void SetHasInteractionHighlight();
		eCameraModes GetCurrentModeType();
		bool CleanStackAndSetMode(eCameraModes modeType);
		bool ReplaceCurrentMode(eCameraModes modeType);
		bool PushMode(eCameraModes modeType);
		bool PopMode();
		ICameraMode GetCurrentMode();
		ICameraMode GetMode(eCameraModes modeType);
		/// <summary>
		/// This is the generic form of GetMode. T is chosen by the caller and is not constrained
		/// here.
		/// </summary>
		T GetMode<T>(eCameraModes modeType);
		/// <summary>
		/// Yaw, pitch, roll, distance and height each have a NoClamp setter and a Clamped setter
		/// below, besides the property setter. A caller therefore picks one path explicitly.
		/// </summary>
		void SetYawNoClamp(float yaw);
		void SetPitchNoClamp(float pitch);
		void SetRollNoClamp(float roll);
		void SetDistanceNoClamp(float distance);
		void SetHeightNoClamp(float height);
		void SetDistanceClamped(float distance);
		void SetHeightClamped(float height);
		void SetYawClamped(float yaw);
		void SetPitchClamped(float pitch);
		void SetRollClamped(float roll);
		void CenterCamera();
		void ResetToSafeZone();
		CameraSetting CloneCameraSettings();
		CameraSetting CloneTweenCameraSettings();
		CameraSetting CloneCurrentCameraSettings();
		/// <summary>
		/// The overloads differ only in whether an end Transform is passed along with the end
		/// settings. SnapTween below has the same split.
		/// </summary>
		void StartTweenTimeBased(float time, CameraSetting endSettings);
		void StartTweenTimeBased(float time, CameraSetting endSettings, Transform endTransform);
		void SnapTween(CameraSetting endSettings);
		void SnapTween(CameraSetting endSettings, Transform endTransform);
		void SetTweenFacingBias(float facingAngle);
		void OnMousePress(bool pressed);
		void OnMouseDrag(Vector2 delta);
		void OnKey(KeyCode key);
		float GetNearClipPlane();
		float GetFarClipPlane();
		void CalculateRotationHeightDistance();
		void ForwardLookAtAndTripodTransformsToModes(Transform lookAtTransform, Transform tripodTransform);
		bool GetLookAtChanged();
		Transform GetLookAtTransform();
		Transform GetCameraTransform();
		CameraAnchor GetCameraAnchorComponent();
		Brivator.AreaSettings.LookAtObject GetLookAtObjectComponent();
		eCameraExclusiveType GetCameraExclusiveType();
		eCameraType GetCameraType();
		void UpdateTransforms();
		CameraPhysical GetPhysicalCamera();
		/// <summary>
		/// Snap has three overloads: one with no arguments, one with the three angles, and one with
		/// distance, height and the three angles.
		/// </summary>
		void Snap();
		void CancelPendingYawAlignTween();
		void SwapPhysicalCamera(string camName, bool startEnabled);
		void SetDistanceSmooth(float distance);
		void SetHeightSmooth(float height);
		void SetScreenOffsetSmooth(float offset);
		Vector3 GetCameraPositionRelativeToPlayer();
		void EnableHits(bool yes);
		void DisableLookAtComponentIfAttached();
		void SetFocusAndScreenOffset(bool disableLookAtComponent, CameraFocusSetting focusSettings, CameraFocusSetting.eFocus focusType, float screenOffset);
		void StopTween(bool snapToFinish);
		/// <summary>
		/// One overload takes all five values. The other takes only the three angles, with no
		/// distance or height parameters.
		/// </summary>
		void SimpleTween(float time, float distance, float height, float yaw, float pitch, float roll);
		void SimpleTween(float time, float yaw, float pitch, float roll);
		void Snap(float yaw, float pitch, float roll);
		void Snap(float distance, float height, float yaw, float pitch, float roll);
		Quaternion GetRotation();
		Vector3 GetTripodPosition();
		Vector3 GetLookAtPosition();
		float CalculateDistanceFromAnchorToCamera();
		/// <summary>
		/// The default of true comes from the type the call is made through. A bare call through
		/// this interface therefore passes true, whatever default an implementing class declares.
		/// </summary>
		void SetNextBrainBlendIsImmediate(bool yes = true);
		CameraModeManager GetModeManager();
	}
}
