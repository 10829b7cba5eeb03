using System;
using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using UnityEngine;

public class Panel_FTUETodoList : Panel
{
	[SerializeField] GARRAREXEnhancedScroller m_Scroller;
	[SerializeField] GARRAREXTextMeshProUGUI m_TxtContentTitle;
	[SerializeField] GARRAREXTextMeshProUGUI m_TxtContentBody;
	[SerializeField] GARRAREXTextMeshProUGUI m_TxtContentCTA;
	[SerializeField] GARRAREXImage m_ImgContentPicture;
	[SerializeField] GARRAREXTextMeshProUGUI m_TxtInfo;
	[SerializeField] GARRAREXImage m_ImgInfo;

	public Action OnCTAPressed;
	public Action OnClosePressed;
	public Action<TodoCell, int> CellHandler;

	/// <summary>
	/// Holds each distinct cell view handed over by the scroller, kept without duplicates; GetCell
	/// searches it.
	/// </summary>
	List<TodoCell> m_Cells = new List<TodoCell>();

	public void Initialise(int count)
	{
		// The handler is set before Reload so any cells built for the new count go through
		// CellHandling.
		m_Scroller.CellHandling = CellHandling;
		m_Scroller.Reload(count);
	}

	public void UpdateInfo(State_FTUETodoList.TodoData data)
	{
		m_TxtContentTitle.text = Brivator.Localisation.GetText(data.CellText);
		m_ImgContentPicture.LoadImage(data.ImageUrl, null, new GARRAREXImage.ImageSettings(true, true, 0));
		m_TxtContentBody.text = Brivator.Localisation.GetText(data.PanelBody);
		m_ImgInfo.LoadImage(data.InfoImage, null, new GARRAREXImage.ImageSettings(true, true, 0));
		m_TxtInfo.text = Brivator.Localisation.GetText(data.InfoText);
		m_TxtContentCTA.text = Brivator.Localisation.GetText(data.CTADeeplinkText);
	}

	public T GetCell<T>(string id) where T : TodoCell
	{
		// Matches on the GameObject name. It returns null when no cell has that name, or when the
		// match is not a T, since "as" yields null on a type mismatch.
		TodoCell cell = m_Cells.Find(c => c.name == id);

		if (cell != null)
		{
			return cell as T;
		}

		return null;
	}

	void CellHandling( EnhancedScrollerCellView cell, int index)
	{
		TodoCell todoCell = cell as TodoCell;

		if (!m_Cells.Contains(todoCell))
		{
			m_Cells.Add(todoCell);
		}

		CellHandler.AttemptInvoke(todoCell, index);
	}

	#region Unity Callbacks

	public void OnBtnCTA()
	{
		OnCTAPressed.AttemptInvoke();
	}

	public void OnBtnClose()
	{
		OnClosePressed.AttemptInvoke();
	}

	#endregion
}
