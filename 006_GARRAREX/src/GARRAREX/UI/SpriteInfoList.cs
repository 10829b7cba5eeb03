using System;
using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX.UI
{
	/// <summary>
	/// Sprites by name, kept as an asset: the icon of each feed category, for instance.
	/// </summary>
	public class SpriteInfoList : ScriptableObject
	{
		[Serializable]
		public class SpriteInfo
		{
			public string Name;
			public Sprite SpriteUnityUI;
		}

		[SerializeField] private List<SpriteInfo> m_Sprites = new List<SpriteInfo>();

		/// <summary>
		/// The entry of that name, compared without case; null when there is none.
		/// </summary>
		public SpriteInfo GetSpriteInfo(string name)
		{
			if (string.IsNullOrEmpty(name) || m_Sprites == null)
			{
				return null;
			}

			return m_Sprites.Find(s => s != null && string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase));
		}
	}
}
