using System.Collections.Generic;
using GARRAREX;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Switches the Image beside it between sprites named by key (set up in the scene).
/// </summary>
public class SpriteSwitcherNew : MonoBehaviour
{
	[SerializeField] private Image m_Image;
	[SerializeField] private List<Entry> m_Sprites = new List<Entry>();

	[System.Serializable]
	public class Entry
	{
		public string m_Key;
		public Sprite m_Sprite;
	}

	/// <summary>
	/// Shows the sprite of the key; false, with the image left as it was, when no sprite has it.
	/// lSilent leaves a missing key unlogged.
	/// </summary>
	public bool Change(string lKey, bool lSilent = false, bool lSetNativeSize = false, bool lPreserveAspect = false)
	{
		Entry lEntry = m_Sprites?.Find(x => x.m_Key == lKey);
		if (lEntry == null || lEntry.m_Sprite == null)
		{
			if (!lSilent)
			{
				LogService.LogWarning("SpriteSwitcherNew: no sprite for " + lKey + " on " + name);
			}
			return false;
		}

		Image lImage = m_Image != null ? m_Image : GetComponent<Image>();
		if (lImage == null)
		{
			return false;
		}
		lImage.sprite = lEntry.m_Sprite;
		lImage.preserveAspect = lPreserveAspect;
		if (lSetNativeSize)
		{
			lImage.SetNativeSize();
		}
		return true;
	}
}
