using System;
using System.Collections.Generic;
using UnityEngine;
using static FeedStructureData;

/// <summary>
/// An object pinned above the feed (a header, a banner) for some kinds of feed; it pushes the
/// feed down by its height while shown.
/// </summary>
[Serializable]
public class DynamicStickyData
{
	[SerializeField] private GameObject m_Object = null;
	[SerializeField] private List<CellType> m_Types = new List<CellType>();
	[SerializeField] private float m_TopOffset = 0f;

	public float TopOffset => m_TopOffset;

	public bool CheckAvailablilty(CellType type)
	{
		return m_Types.Contains(type);
	}

	public void ToggleObject(bool state)
	{
		if (m_Object != null)
		{
			m_Object.SetActive(state);
		}
	}
}
