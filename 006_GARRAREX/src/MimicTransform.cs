using UnityEngine;

/// <summary>
/// Makes this object follow a target transform: its position (plus an offset), rotation and
/// scale, each channel chosen by a flag, either at once or eased (lerp flags). It runs in Update,
/// or in LateUpdate when m_LateUpdate is set, so it can follow what animation moved this frame.
/// </summary>
public class MimicTransform : MonoBehaviour
{
	/// <summary>The channels m_MimicFlags and the lerp flags pick; 15 is all of them.</summary>
	public static class MimicMode
	{
		public const int Position = 1;
		public const int Rotation = 2;
		public const int Scale = 4;
		/// <summary>Follows the target's active state: this object's children show only while the target is active.</summary>
		public const int Active = 8;
	}

	/// <summary>A follow set-up as the server's attachment data gives it.</summary>
	public class MimicTransformData
	{
		public Transform Target;
		public int MimicFlags = MimicMode.Position | MimicMode.Rotation;
		public int LerpMimicFlags;
		public float LerpMultiplier = 10f;
		public Vector3 TranslationOffset = Vector3.zero;
		public Quaternion RotationOffset = Quaternion.identity;
		public Vector3 ScaleOffset = Vector3.one;
		/// <summary>The translation offset is in world axes, not the target's.</summary>
		public bool UseWorldTranslationOffset;
		/// <summary>
		/// Per channel: x is a dead zone (a difference up to it is left alone), y the greatest
		/// lag an eased channel may have before it snaps (0: none).
		/// </summary>
		public Vector2 TranslationNullZone = Vector2.zero;
		public Vector2 RotationNullZone = Vector2.zero;
		public Vector2 ScaleNullZone = Vector2.zero;
		public bool LateUpdate;
	}

	public Transform m_Target;
	public int m_MimicFlags = MimicMode.Position | MimicMode.Rotation;
	public int m_LerpMimicFlags;
	public float m_LerpMultiplier = 10f;
	public Vector3 m_TranslationOffset = Vector3.zero;
	public Quaternion m_RotationOffset = Quaternion.identity;
	public Vector3 m_ScaleOffset = Vector3.one;
	public bool m_UseWorldTranslationOffset;
	public Vector2 m_TranslationNullZone = Vector2.zero;
	public Vector2 m_RotationNullZone = Vector2.zero;
	public Vector2 m_ScaleNullZone = Vector2.zero;
	public bool m_LateUpdate;

	private bool m_ForceImmediate;

	public void Initialise(MimicTransformData data)
	{
		if (data == null)
		{
			return;
		}
		m_Target = data.Target;
		m_MimicFlags = data.MimicFlags;
		m_LerpMimicFlags = data.LerpMimicFlags;
		m_LerpMultiplier = data.LerpMultiplier;
		m_TranslationOffset = data.TranslationOffset;
		m_RotationOffset = data.RotationOffset;
		m_ScaleOffset = data.ScaleOffset;
		m_UseWorldTranslationOffset = data.UseWorldTranslationOffset;
		m_TranslationNullZone = data.TranslationNullZone;
		m_RotationNullZone = data.RotationNullZone;
		m_ScaleNullZone = data.ScaleNullZone;
		m_LateUpdate = data.LateUpdate;
		m_ForceImmediate = true;
	}

	/// <summary>The next follow snaps every channel, eased or not.</summary>
	public void ForceImmediate()
	{
		m_ForceImmediate = true;
		Follow();
	}

	public void Update()
	{
		if (!m_LateUpdate)
		{
			Follow();
		}
	}

	public void LateUpdate()
	{
		if (m_LateUpdate)
		{
			Follow();
		}
	}

	private void Follow()
	{
		if (m_Target == null)
		{
			return;
		}
		bool immediate = m_ForceImmediate;
		m_ForceImmediate = false;
		float t = Mathf.Clamp01(m_LerpMultiplier * Time.deltaTime);

		if ((m_MimicFlags & MimicMode.Position) != 0)
		{
			Vector3 offset = m_UseWorldTranslationOffset ? m_TranslationOffset : m_Target.rotation * m_TranslationOffset;
			Vector3 goal = m_Target.position + offset;
			float distance = Vector3.Distance(transform.position, goal);
			if (immediate || distance > m_TranslationNullZone.x)
			{
				bool snap = immediate || (m_LerpMimicFlags & MimicMode.Position) == 0 || (m_TranslationNullZone.y > 0f && distance > m_TranslationNullZone.y);
				transform.position = snap ? goal : Vector3.Lerp(transform.position, goal, t);
			}
		}
		if ((m_MimicFlags & MimicMode.Rotation) != 0)
		{
			Quaternion goal = m_Target.rotation * m_RotationOffset;
			float angle = Quaternion.Angle(transform.rotation, goal);
			if (immediate || angle > m_RotationNullZone.x)
			{
				bool snap = immediate || (m_LerpMimicFlags & MimicMode.Rotation) == 0 || (m_RotationNullZone.y > 0f && angle > m_RotationNullZone.y);
				transform.rotation = snap ? goal : Quaternion.Slerp(transform.rotation, goal, t);
			}
		}
		if ((m_MimicFlags & MimicMode.Scale) != 0)
		{
			Vector3 goal = Vector3.Scale(m_Target.lossyScale, m_ScaleOffset);
			Vector3 parentScale = transform.parent != null ? transform.parent.lossyScale : Vector3.one;
			goal = new Vector3(Divide(goal.x, parentScale.x), Divide(goal.y, parentScale.y), Divide(goal.z, parentScale.z));
			float difference = Vector3.Distance(transform.localScale, goal);
			if (immediate || difference > m_ScaleNullZone.x)
			{
				bool snap = immediate || (m_LerpMimicFlags & MimicMode.Scale) == 0 || (m_ScaleNullZone.y > 0f && difference > m_ScaleNullZone.y);
				transform.localScale = snap ? goal : Vector3.Lerp(transform.localScale, goal, t);
			}
		}
		if ((m_MimicFlags & MimicMode.Active) != 0)
		{
			bool active = m_Target.gameObject.activeInHierarchy;
			for (int i = 0; i < transform.childCount; i++)
			{
				transform.GetChild(i).gameObject.SetActive(active);
			}
		}
	}

	private static float Divide(float value, float by)
	{
		return Mathf.Approximately(by, 0f) ? value : value / by;
	}
}
