using System.Collections.Generic;
using UnityEngine;
using static FeedStructureData;

/// <summary>
/// The feed panel's layouts, one per kind of feed.
/// </summary>
public class FeedStructureHolder : MonoBehaviour
{
	[SerializeField] private List<FeedStructureData> m_Structures = new List<FeedStructureData>();

	/// <summary>The layout of a kind of feed; null when none is set up for it.</summary>
	public FeedStructureData GetData(CellType type)
	{
		return m_Structures.Find(s => s.Type == type);
	}
}
