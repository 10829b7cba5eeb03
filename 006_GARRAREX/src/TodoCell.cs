using System;
using EnhancedUI.EnhancedScroller;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using UnityEngine;

/// <summary>
/// One item of the FTUE to-do list: its title and picture, a tick once its tutorial is done and a
/// highlight while it is the one shown in the panel. Pressing it selects it.
/// </summary>
public class TodoCell : EnhancedScrollerCellView
{
	[SerializeField] private GARRAREXTextMeshProUGUI m_TxtTitle;
	[SerializeField] private GARRAREXImage m_ImgIcon;
	[SerializeField] private GameObject m_Completed;
	[SerializeField] private GameObject m_Selected;

	private int m_Index;
	private Action<int> m_OnSelected;

	public void Setup(State_FTUETodoList.TodoData data, int index, bool selected, Action<int> onSelected)
	{
		m_Index = index;
		m_OnSelected = onSelected;
		name = data.Nux;
		m_TxtTitle.text = Brivator.Localisation.GetText(data.CellText);
		m_ImgIcon.LoadImage(data.ImageUrl);
		m_Completed.SetActive(data.IsCompleted);
		m_Selected.SetActive(selected);
	}

	public void OnBtnSelect()
	{
		m_OnSelected.AttemptInvoke(m_Index);
	}
}
