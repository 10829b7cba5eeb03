using System;
using EnhancedUI.EnhancedScroller;
using UnityEngine;

/// <summary>
/// How the feed panel lays out one kind of feed (news posts, their comments, events): the cell
/// template, spacing and insets, the navigation bar and scroll bar, when to ask for more, what to
/// say when empty, and the objects shown only with it.
/// </summary>
[Serializable]
public class FeedStructureData
{
	public enum CellType
	{
		None,
		NewsFeedPost,
		NewsFeedComment,
		Event,
		Contest,
	}

	[SerializeField] private CellType m_Type = CellType.None;
	[SerializeField] private EnhancedScrollerCellView m_CellPrefab = null;
	[SerializeField] private float m_CellSpacing = 0f;
	[SerializeField] private bool m_NavBarEnabled = true;
	[SerializeField] private float m_TopOffset = 0f;
	[SerializeField] private float m_BottomOffset = 0f;
	[SerializeField] private float m_LeftOffset = 0f;
	[SerializeField] private float m_RightOffset = 0f;
	[SerializeField] private bool m_HasScrollBar = true;
	[SerializeField] private int m_RefreshOffset = -1;
	[SerializeField] private CellType m_ResetScrollPosToType = CellType.None;
	[SerializeField] private string m_EmptyLocaKey = string.Empty;
	[SerializeField] private GameObject[] m_VisibleObjects = new GameObject[0];

	public CellType Type => m_Type;
	public EnhancedScrollerCellView CellPrefab => m_CellPrefab;
	public float CellSpacing => m_CellSpacing;
	public bool NavBarEnabled => m_NavBarEnabled;
	public float TopOffset => m_TopOffset;
	public float BottomOffset => m_BottomOffset;
	public float LeftOffset => m_LeftOffset;
	public float RightOffset => m_RightOffset;
	public bool HasScrollBar => m_HasScrollBar;
	/// <summary>Cells from the end at which more data is asked for; -1: never.</summary>
	public int RefreshOffset => m_RefreshOffset;
	/// <summary>Leaving this layout for that one starts it from the top again.</summary>
	public CellType ResetScrollPosToType => m_ResetScrollPosToType;
	public string EmptyLocaKey => m_EmptyLocaKey;

	public void ToggleVisibleObjects(bool state)
	{
		for (int i = 0; i < m_VisibleObjects.Length; i++)
		{
			if (m_VisibleObjects[i] != null)
			{
				m_VisibleObjects[i].SetActive(state);
			}
		}
	}
}
