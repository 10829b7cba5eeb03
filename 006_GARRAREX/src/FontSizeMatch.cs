using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// Gives a group of texts (the labels of a row of buttons) one font size: the smallest size any
/// of them needs, so that none is larger than its neighbours.
/// </summary>
public class FontSizeMatch : MonoBehaviour
{
	[SerializeField] private List<TMP_Text> m_Texts = new List<TMP_Text>();

	public void AddText(TMP_Text text)
	{
		if (text != null && !m_Texts.Contains(text))
		{
			m_Texts.Add(text);
		}
	}

	public void Clear()
	{
		m_Texts.Clear();
	}

	/// <summary>Every text takes the smallest font size of the group.</summary>
	public void Calculate()
	{
		float smallest = float.MaxValue;
		for (int i = 0; i < m_Texts.Count; i++)
		{
			if (m_Texts[i] != null)
			{
				smallest = Mathf.Min(smallest, m_Texts[i].fontSize);
			}
		}
		if (smallest == float.MaxValue)
		{
			return;
		}
		for (int i = 0; i < m_Texts.Count; i++)
		{
			if (m_Texts[i] != null)
			{
				m_Texts[i].enableAutoSizing = false;
				m_Texts[i].fontSize = smallest;
			}
		}
	}
}
