using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sprites a panel picks by key (set up in the scene), as SVGCollection does for SVG assets.
/// </summary>
public class SpriteCollection : MonoBehaviour
{
	[SerializeField] List<Data> m_DataList;

	/// <summary>
	/// Returns the first entry with a matching key, or null when none matches or the list is unset.
	/// </summary>
	public Sprite GetSprite(string key)
	{
		Sprite result = null;
		if (m_DataList != null)
		{
			Data data = m_DataList.Find(x => x.m_Key == key);
			if (data != null)
			{
				result = data.m_Sprite;
			}
		}
		return result;
	}

	[System.Serializable]
	public class Data
	{
		public string m_Key;
		public Sprite m_Sprite;
	}
}
