using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI.Components
{
	/// <summary>
	/// A round button that cycles through a number of choices: one mark per choice around its rim
	/// (copies of m_Mark turned evenly about the centre), the mark of the current choice lit.
	/// </summary>
	public class DialButton : MonoBehaviour
	{
		[SerializeField] private Image m_Mark = null;
		[SerializeField] private Color m_OnColour = Color.white;
		[SerializeField] private Color m_OffColour = new Color(1f, 1f, 1f, 0.3f);

		private readonly List<Image> m_Marks = new List<Image>();

		public int Index { get; private set; }

		public void Initialise(int amount, int index)
		{
			foreach (Image mark in m_Marks)
			{
				if (mark != m_Mark)
				{
					Destroy(mark.gameObject);
				}
			}
			m_Marks.Clear();
			for (int i = 0; i < amount; ++i)
			{
				Image mark = i == 0 ? m_Mark : Instantiate(m_Mark, m_Mark.transform.parent);
				mark.rectTransform.localRotation = Quaternion.Euler(0f, 0f, -360f * i / amount);
				m_Marks.Add(mark);
			}
			UpdateIndex(index);
		}

		public void UpdateIndex(int index)
		{
			Index = index;
			for (int i = 0; i < m_Marks.Count; ++i)
			{
				m_Marks[i].color = i == index ? m_OnColour : m_OffColour;
			}
		}
	}
}
