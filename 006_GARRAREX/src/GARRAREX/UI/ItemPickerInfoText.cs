using System.Collections.Generic;
using GARRAREX.UI.Components;
using UnityEngine;

/// <summary>
/// The item picker's info box: a text (such as a contest's requirements), an info icon, one check
/// mark per requirement (ticked when met), and a button that opens more info.
/// </summary>
public class ItemPickerInfoText : MonoBehaviour
{
	[SerializeField] private GameObject m_View;
	[SerializeField] private GARRAREXTextMeshProUGUI m_Txt;
	[SerializeField] private GameObject m_InfoIcon;
	[SerializeField] private GARRAREXButton m_Btn;
	[SerializeField] private Transform m_CheckMarkParent;
	[SerializeField] private GameObject m_CheckMarkPrefab;

	private readonly List<GameObject> m_CheckMarks = new List<GameObject>();

	public void ToggleView(bool state)
	{
		m_View.SetActive(state);
	}

	public void ToggleInteractable(bool state)
	{
		m_Btn.interactable = state;
	}

	public void ToggleInfoIcon(bool state)
	{
		m_InfoIcon.SetActive(state);
	}

	public void SetText(string text)
	{
		m_Txt.text = text;
	}

	/// <summary>One mark per entry, its tick shown when the entry is true.</summary>
	public void UpdateCheckMarks(List<bool> checkMarks)
	{
		foreach (GameObject mark in m_CheckMarks)
		{
			Destroy(mark);
		}
		m_CheckMarks.Clear();

		if (checkMarks == null)
		{
			return;
		}

		foreach (bool met in checkMarks)
		{
			GameObject mark = Instantiate(m_CheckMarkPrefab, m_CheckMarkParent);
			mark.SetActive(true);
			if (mark.transform.childCount > 0)
			{
				mark.transform.GetChild(0).gameObject.SetActive(met);
			}
			m_CheckMarks.Add(mark);
		}
	}
}
