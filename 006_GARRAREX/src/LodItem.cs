using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sits on an item's "LOD" child and switches its level of detail: m_RendererList holds one
/// renderer per level, most detailed first, and only the forced level's renderer is shown.
/// </summary>
public class LodItem : MonoBehaviour
{
	public List<Renderer> m_RendererList = new List<Renderer>();

	private int m_CurrentLod = -1;

	public int CurrentLod => m_CurrentLod;

	/// <summary>Shows the renderer of the given level (clamped to the levels there are) and hides the others.</summary>
	public void ForceLod(int lod)
	{
		if (m_RendererList == null || m_RendererList.Count == 0)
			return;

		m_CurrentLod = Mathf.Clamp(lod, 0, m_RendererList.Count - 1);
		for (int i = 0; i < m_RendererList.Count; i++)
		{
			if (m_RendererList[i] != null)
				m_RendererList[i].enabled = i == m_CurrentLod;
		}
	}
}
