using System;
using Brivator;
using GARRAREX.UI.Components;
using UnityEngine;

/// <summary>
/// One starter avakin of the new-user selection grid. Pressing it reports the cell's name and
/// avakin (as a choice the player made); the panel then tells every cell which avakin is
/// selected, and only the matching cell shows its highlight.
/// </summary>
public class EAConfigCell : MonoBehaviour
{
	[SerializeField] private GARRAREXButton m_Button = null;
	[SerializeField] private GameObject m_SelectedHighlight = null;

	private Action<string, DefaultAvakin, bool> m_OnPressed;

	public DefaultAvakin Avakin { get; private set; }

	public int Index { get; private set; }

	public bool IsSelected { get; private set; }

	public void Setup(DefaultAvakin avakin, int index, Action<string, DefaultAvakin, bool> onPressed)
	{
		Avakin = avakin;
		Index = index;
		m_OnPressed = onPressed;
		CellSelected(null);
	}

	/// <summary>
	/// Highlights the cell when it holds the selected avakin.
	/// </summary>
	public void CellSelected(DefaultAvakin selected)
	{
		IsSelected = selected != null && Avakin != null && selected.Id == Avakin.Id;
		if (m_SelectedHighlight != null)
		{
			m_SelectedHighlight.SetActive(IsSelected);
		}

		if (m_Button != null)
		{
			m_Button.interactable = !IsSelected;
		}
	}

	/// <summary>
	/// Hooked to the cell's button in the prefab. The last argument is false: the player chose it,
	/// it was not picked by default.
	/// </summary>
	public void OnPressed()
	{
		m_OnPressed?.Invoke(name, Avakin, false);
	}
}
