using UnityEngine;

/// <summary>
/// The camera of apartment editing. In the free mode the thumbsticks and keys move it over the
/// room (Translate, in its own heading) and turn it (Rotate: yaw, then pitch within limits); the
/// legacy mode keeps it on the room's fixed view. Entering a room puts it back on the room's
/// "EditCamera_n" node when the scene has one.
/// </summary>
public class PlacementCamera : MonoBehaviour
{
	private const float MIN_PITCH = 10f;
	private const float MAX_PITCH = 80f;

	[SerializeField] private float m_MoveSpeed = 4f;
	[SerializeField] private float m_TurnSpeed = 90f;

	private bool m_LegacyControls;
	private bool m_LegacyCameraEnabled = true;
	private float m_Yaw;
	private float m_Pitch = 45f;

	public void DisableLegacyCamera()
	{
		m_LegacyCameraEnabled = false;
		m_LegacyControls = false;
	}

	public void EnableLegacyControls(bool enable)
	{
		m_LegacyControls = enable && m_LegacyCameraEnabled;
	}

	public void EnterRoom(int roomIndex)
	{
		Apartment apartment = GARRAREX.Services.Apartment;
		Transform node = apartment != null && apartment.sceneRoot != null
			? FindDeep(apartment.sceneRoot.transform, "EditCamera_" + roomIndex)
			: null;
		if (node == null)
		{
			return;
		}
		transform.SetPositionAndRotation(node.position, node.rotation);
		Vector3 euler = node.eulerAngles;
		m_Yaw = euler.y;
		m_Pitch = Mathf.Clamp(Mathf.DeltaAngle(0f, euler.x), MIN_PITCH, MAX_PITCH);
	}

	private static Transform FindDeep(Transform root, string name)
	{
		if (root.name == name)
		{
			return root;
		}
		for (int i = 0; i < root.childCount; ++i)
		{
			Transform found = FindDeep(root.GetChild(i), name);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	/// <summary>Moves the camera by delta (x right, z forward) on the ground plane of its heading.</summary>
	public void Translate(Vector3 delta)
	{
		if (m_LegacyControls)
		{
			return;
		}
		Quaternion heading = Quaternion.Euler(0f, m_Yaw, 0f);
		transform.position += heading * delta * (m_MoveSpeed * Time.deltaTime);
	}

	/// <summary>Turns the camera: delta.x yaws, delta.y pitches.</summary>
	public void Rotate(Vector2 delta)
	{
		if (m_LegacyControls)
		{
			return;
		}
		m_Yaw += delta.x * m_TurnSpeed * Time.deltaTime;
		m_Pitch = Mathf.Clamp(m_Pitch - delta.y * m_TurnSpeed * Time.deltaTime, MIN_PITCH, MAX_PITCH);
		transform.rotation = Quaternion.Euler(m_Pitch, m_Yaw, 0f);
	}
}
