using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX.UI.Components
{
	/// <summary>
	/// The page dots under the context menu: one pip per entry, made from the template pip, with
	/// the current entry's pip highlighted. A single entry shows no pips.
	/// </summary>
	public class InteractionPipManger : MonoBehaviour
	{
		[SerializeField] private GARRAREXImage m_PipTemplate = null;
		[SerializeField] private Color m_DefaultColour = new Color(1f, 1f, 1f, 0.4f);
		[SerializeField] private Color m_HighlightColour = Color.white;

		private readonly List<GARRAREXImage> m_Pips = new List<GARRAREXImage>();

		public void ShowPips(int count)
		{
			if (m_PipTemplate != null)
			{
				m_PipTemplate.gameObject.SetActive(false);
			}

			while (m_Pips.Count < count && m_PipTemplate != null)
			{
				GARRAREXImage pip = Instantiate(m_PipTemplate, m_PipTemplate.transform.parent);
				m_Pips.Add(pip);
			}

			for (int i = 0; i < m_Pips.Count; i++)
			{
				m_Pips[i].gameObject.SetActive(count > 1 && i < count);
				m_Pips[i].color = m_DefaultColour;
			}
		}

		public void HighlightPip(int index)
		{
			for (int i = 0; i < m_Pips.Count; i++)
			{
				m_Pips[i].color = i == index ? m_HighlightColour : m_DefaultColour;
			}
		}
	}
}
