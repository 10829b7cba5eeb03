using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The flag artwork of each country (eFlagNames): a raster sprite, or an SVG where no sprite is
/// assigned. Profiles, group languages and group locations show them.
/// </summary>
[CreateAssetMenu(fileName = "FlagGraphics", menuName = "GARRAREX/Flag Graphics")]
public class FlagGraphicsSO : ScriptableObject
{
	[Serializable]
	public class Entry
	{
		public eFlagNames m_Flag;
		public Sprite m_Raster;
		public SVGSO m_SVG;
	}

	[SerializeField]
	private List<Entry> m_Entries = new List<Entry>();

	private Entry m_Empty;

	/// <summary>
	/// The entry of a flag; an entry with neither sprite nor SVG when the flag has no artwork.
	/// </summary>
	public Entry Get(eFlagNames flag)
	{
		for (int i = 0; i < m_Entries.Count; i++)
		{
			if (m_Entries[i] != null && m_Entries[i].m_Flag == flag)
			{
				return m_Entries[i];
			}
		}
		if (m_Empty == null)
		{
			m_Empty = new Entry { m_Flag = eFlagNames.NONE };
		}
		return m_Empty;
	}
}
