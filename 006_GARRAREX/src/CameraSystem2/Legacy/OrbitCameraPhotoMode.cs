using UnityEngine;

/// <summary>
/// Photo mode's orbit camera: it circles a point (the avatar's head) at m_Distance, turned by
/// one-finger drags. In selfie mode it starts in front of the avatar and stays within
/// selfieMaxDistance.
/// </summary>
public class OrbitCameraPhotoMode : MonoBehaviour
{
	public float m_Distance = 2.5f;
	public float selfieMaxDistance = 1.2f;
	public float m_DragSpeed = 0.3f;
	public float m_MinPitch = -30f;
	public float m_MaxPitch = 70f;

	private Vector3 m_Target;
	private float m_Yaw;
	private float m_Pitch = 10f;
	private bool m_Selfie;

	/// <summary>A touch's move this frame, evened out against frame time (touches report at their own rate).</summary>
	public static Vector2 FixTouchDelta(Touch touch)
	{
		if (touch.deltaTime <= 0f)
		{
			return touch.deltaPosition;
		}
		return touch.deltaPosition * (Time.deltaTime / touch.deltaTime);
	}

	public void SetTarget(Vector3 target)
	{
		m_Target = target;
	}

	/// <summary>Faces the point again: from behind the avatar, or in selfie mode from in front.</summary>
	public void ResetTarget()
	{
		Transform avatar = GARRAREX.Services.LifeClient?.LiveAvatar != null ? GARRAREX.Services.LifeClient.LiveAvatar.transform : null;
		float facing = avatar != null ? avatar.eulerAngles.y : 0f;
		m_Yaw = m_Selfie ? facing + 180f : facing;
		m_Pitch = 10f;
		Place();
	}

	public void EnableSelfieMode(bool selfie)
	{
		m_Selfie = selfie;
		if (selfie)
		{
			m_Distance = Mathf.Min(m_Distance, selfieMaxDistance);
		}
	}

	private void LateUpdate()
	{
		if (Input.touchCount == 1)
		{
			Vector2 delta = FixTouchDelta(Input.GetTouch(0));
			m_Yaw += delta.x * m_DragSpeed;
			m_Pitch = Mathf.Clamp(m_Pitch - delta.y * m_DragSpeed, m_MinPitch, m_MaxPitch);
		}
		Place();
	}

	private void Place()
	{
		Quaternion rotation = Quaternion.Euler(m_Pitch, m_Yaw, 0f);
		transform.position = m_Target + rotation * Vector3.back * m_Distance;
		transform.LookAt(m_Target);
	}
}
