using UnityEngine;

namespace GARRAREX.UI.Panels
{
	/// <summary>
	/// The chat colour picker: holds the colour the player picks, starting from a default. Each
	/// change marks it dirty until the panel reads it (CheckDirtyAndClean); Selected tells whether
	/// the player picked anything since the default was set.
	/// </summary>
	public class UIColourPicker : MonoBehaviour
	{
		private Color m_UserColour = Color.white;
		private bool m_Dirty;

		/// <summary>Set from outside (a restored colour), it keeps whether the player picked.</summary>
		public Color UserColour
		{
			get { return m_UserColour; }
			set
			{
				m_UserColour = value;
				m_Dirty = true;
			}
		}
		public bool Selected { get; private set; }

		public void SetDefaultColour(Color colour)
		{
			m_UserColour = colour;
			Selected = false;
			m_Dirty = true;
		}

		/// <summary>The player picks a colour (a swatch or the colour field).</summary>
		public void PickColour(Color colour)
		{
			m_UserColour = colour;
			Selected = true;
			m_Dirty = true;
		}

		/// <summary>
		/// Picks the colour a hex text names ("FF0000" or "#FF0000"); text that names no colour
		/// changes nothing.
		/// </summary>
		public void SetColourFromText(string text)
		{
			string hex = text.StartsWith("#") ? text : "#" + text;
			if (ColorUtility.TryParseHtmlString(hex, out Color colour))
			{
				PickColour(colour);
			}
		}

		/// <summary>True once after each change.</summary>
		public bool CheckDirtyAndClean()
		{
			bool dirty = m_Dirty;
			m_Dirty = false;
			return dirty;
		}
	}
}
