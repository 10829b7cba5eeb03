using System;
using System.Collections.Generic;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace GARRAREX.UI
{
	/// <summary>
	/// The swatches of a colour setting (the avatar editor's colour picker): one cell per colour of
	/// the setting, the current one marked. Pressing a swatch marks it and tells OnColourPressed;
	/// with showDefault the default button brings back the setting's (or the given) default.
	/// </summary>
	public class Panel_EAColours : MonoBehaviour
	{
		[SerializeField] private Transform m_SwatchParent;
		[SerializeField] private EditApartmentColourCell m_SwatchPrefab;
		[SerializeField] private GARRAREXButton m_BtnDefault;

		public Action<Color> OnColourPressed;

		private readonly List<EditApartmentColourCell> m_Swatches = new List<EditApartmentColourCell>();
		private List<Color32> m_Colours = new List<Color32>();
		private Color? m_CurrentColour;
		private Color32 m_DefaultColour;

		/// <summary>Shows the setting's colours with current marked (none when it has no colour).</summary>
		public void Setup(ColorSettings settings, Color? current, Color32? defaultColour = null, bool showDefault = false)
		{
			m_Colours = Shop.GetColourList(settings);
			m_DefaultColour = defaultColour ?? (settings != null ? settings.DefaultColorAsColor32 : new Color32(255, 255, 255, 255));
			m_CurrentColour = current;
			if (m_BtnDefault != null)
			{
				m_BtnDefault.gameObject.SetActive(showDefault);
			}
			Rebuild();
		}

		/// <summary>Marks the colour as the current one, without telling anyone.</summary>
		public void SetCurrentColour(Color colour)
		{
			m_CurrentColour = colour;
			Rebuild();
		}

		/// <summary>The default button.</summary>
		public void OnDefaultPressed()
		{
			OnSwatchPressed(m_DefaultColour);
		}

		private void OnSwatchPressed(Color colour)
		{
			SetCurrentColour(colour);
			OnColourPressed.AttemptInvoke(colour);
		}

		private void Rebuild()
		{
			if (m_SwatchPrefab == null || m_SwatchParent == null)
			{
				return;
			}

			// Cells are reused in order; spare ones are hidden.
			for (int i = 0; i < m_Colours.Count; i++)
			{
				if (i >= m_Swatches.Count)
				{
					m_Swatches.Add(Instantiate(m_SwatchPrefab, m_SwatchParent, false));
				}
				Color colour = m_Colours[i];
				m_Swatches[i].gameObject.SetActive(true);
				m_Swatches[i].Setup(colour, m_CurrentColour.HasValue && SameColour(m_CurrentColour.Value, m_Colours[i]), OnSwatchPressed);
			}
			for (int i = m_Colours.Count; i < m_Swatches.Count; i++)
			{
				m_Swatches[i].gameObject.SetActive(false);
			}
		}

		private static bool SameColour(Color32 a, Color32 b)
		{
			return a.r == b.r && a.g == b.g && a.b == b.b && a.a == b.a;
		}
	}
}
