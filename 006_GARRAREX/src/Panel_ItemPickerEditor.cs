/*
 * Item picker editor panel that owns a scroller of cells, a set of filter buttons and an output
 * view with three copyable text fields. Start must run before the scroller reports cells. From
 * then on every created or reused cell is passed to OnCellCreated and remembered, so GetCell can
 * find it later by object name. The three Reload methods feed cell data into the scroller's data
 * object and then rebuild it. Most buttons only raise a public action. The exceptions are the
 * Blacklist and Sandbox buttons, which switch the panel into its filter view locally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using UnityEngine;

public class Panel_ItemPickerEditor : Panel
{
	/// <summary>
	/// Every cell the scroller has handed out, each added once and never removed. Recycled cells
	/// stay in the list and are filtered out by GetCell.
	/// </summary>
	private List<ItemPickerEditorBaseCell> m_Cells = new List<ItemPickerEditorBaseCell>();

	//  INSPECTOR ------------------------------------------------------ //
	[SerializeField] private GameObject m_InnerButtons;
	/// <summary>
	/// Shown instead of m_InnerButtons while a filter is open. EnableFilter and ShowButtons switch
	/// between the two.
	/// </summary>
	[SerializeField] private GameObject m_Filters;
	[SerializeField] private GARRAREXTextMeshProUGUI m_TxtFilterName;

	[SerializeField] private GameObject m_OutputPanel;
	[SerializeField] private LKWDTMPInputField m_InputDisabledCategory;
	[SerializeField] private LKWDTMPInputField m_InputExcludedTags;
	[SerializeField] private LKWDTMPInputField m_InputRestrictedTags;

	[SerializeField] private LKWDTMPInputField m_InputSearch;

	[SerializeField] private RectTransform m_PanelRect;

	/// <summary>
	/// The scroller receives its cell callback in Start.
	/// </summary>
	[SerializeField] private GARRAREXEnhancedScroller m_Scroller;

	//  PUBLIC VARIABLES ----------------------------------------------- //
	public Action<ItemPickerEditorBaseCell, int> OnCellCreated;

	/// <summary>
	/// These actions are raised only by the OnBtn handlers below. The panel changes no state of its
	/// own for them.
	/// </summary>
	public Action OnCategoryPressed;
	public Action OnRequiredAllPressed;
	public Action OnRequiredChosenPressed;
	public Action OnRequiredCurrentPressed;
	public Action OnExludedAllPressed;
	public Action OnExludedChosenPressed;
	public Action OnExcludedCurrentPressed;
	public Action OnRestrictedAllPressed;
	public Action OnRestrictedChosenPressed;
	public Action OnRestrictedCurrentPressed;
	public Action OnAlwaysIncludeAllPressed;
	public Action OnAlwaysIncludeChosenPressed;
	public Action OnAlwaysIncludeCurrentPressed;
	public Action OnMinimisePressed;
	public Action OnGenderPressed;
	public Action OnOutputPressed;
	public Action OnOutputClosePressed;
	public Action OnDisabledCategoriesCopied;
	public Action OnExcludedTagsCopied;
	public Action OnRestrictedTagsCopied;

	public Action<string> OnSearchPressed;

	public Action OnClosePressed;
	public Action OnBackPressed;

//  START ---------------------------------------------------------- //
	private void Start()
	{
		// Until this runs, the scroller does not call CellHandling, so OnCellCreated fires for no
		// cell and m_Cells stays empty.
		m_Scroller.CellHandling = CellHandling;
	}

	//  LOGIC ---------------------------------------------------------- //
	public void Reload(List<GARRAREX.UI.iEnhancedScrollerCellInformation> data)
	{
		// The data is handed to the scroll data object first, so the reload that follows can build
		// data.Count cells from it.
		m_Scroller.ScrollData<GARRAREX.UI.GARRAREXSingleScrollData>().AddCellInformation(data);
		m_Scroller.Reload(data.Count, 0);
	}

	public void ReloadAtPos(List<GARRAREX.UI.iEnhancedScrollerCellInformation> data)
	{
		m_Scroller.ScrollData<GARRAREX.UI.GARRAREXSingleScrollData>().AddCellInformation(data);
		// Same as Reload, but the scroller keeps its current scroll position instead of the one
		// Reload passes.
		m_Scroller.ReloadKeepPosition(data.Count);
	}

	public void ReloadToIndex(List<GARRAREX.UI.iEnhancedScrollerCellInformation> data, int index)
	{
		m_Scroller.ScrollData<GARRAREX.UI.GARRAREXSingleScrollData>().AddCellInformation(data);
		m_Scroller.Reload(data.Count, 0);
		// The jump comes after the reload so that the target index exists in the rebuilt scroller.
		m_Scroller.JumpToData(index);
	}

	public T GetCell<T>(string id) where T : ItemPickerEditorBaseCell
	{
		// Matches the GameObject name and skips cells inactive in the hierarchy, so recycled
		// copies with a stale name are ignored.
		ItemPickerEditorBaseCell cell = m_Cells.Find((c) => { return c.name == id && c.gameObject.activeInHierarchy; });
		if (cell != null)
		{
			// Returns null when no cell matches, or when the matching cell is not of type T.
			return cell as T;
		}

		return null;
	}

	private void CellHandling(EnhancedUI.EnhancedScroller.EnhancedScrollerCellView cell, int index)
	{
		ItemPickerEditorBaseCell itemPickerCell = cell as ItemPickerEditorBaseCell;
		// Runs on every creation or reuse of a cell, so subscribers can rebind it to the data at
		// index.
		OnCellCreated.Invoke(itemPickerCell, index);

		// The same cell is reused by the scroller, so the Contains check keeps each cell in the
		// list only once.
		if (!m_Cells.Contains(itemPickerCell))
		{
			m_Cells.Add(itemPickerCell);
		}
	}

	// LOGIC - EVENTS ------------------------------------------------- //
	public void OnBtnClose()
	{
		OnClosePressed.AttemptInvoke();
	}

	public void OnBtnBack()
	{
		OnBackPressed.AttemptInvoke();
	}

	public void OnBtnCategories()
	{
		OnCategoryPressed.AttemptInvoke();
	}

	public void OnBtnRequiredAll()
	{
		OnRequiredAllPressed.AttemptInvoke();
	}

	public void OnBtnRequiredChosen()
	{
		OnRequiredChosenPressed.AttemptInvoke();
	}

	public void OnBtnRequiredCurrent()
	{
		OnRequiredCurrentPressed.AttemptInvoke();
	}

	public void OnBtnExcludeAll()
	{
		OnExludedAllPressed.AttemptInvoke();
	}

	public void OnBtnExcludeChosen()
	{
		OnExludedChosenPressed.AttemptInvoke();
	}

	public void OnBtnExcludeCurrent()
	{
		OnExcludedCurrentPressed.AttemptInvoke();
	}

	public void OnBtnRestrictedAll()
	{
		OnRestrictedAllPressed.AttemptInvoke();
	}

	public void OnBtnRestrictedChosen()
	{
		OnRestrictedChosenPressed.AttemptInvoke();
	}

	public void OnBtnRestrictedCurrent()
	{
		OnRestrictedCurrentPressed.AttemptInvoke();
	}

	public void OnBtnAlwaysIncludeAll()
	{
		OnAlwaysIncludeAllPressed.AttemptInvoke();
	}

	public void OnBtnAlwaysIncludeChosen()
	{
		OnAlwaysIncludeChosenPressed.AttemptInvoke();
	}

	public void OnBtnAlwaysIncludeCurrent()
	{
		OnAlwaysIncludeCurrentPressed.AttemptInvoke();
	}

	/// <summary>
	/// Unlike the other buttons, this one and the Sandbox button raise no action. They only open
	/// the filter view with a fixed title.
	/// </summary>
	public void OnBtnBlackListIds()
	{
		EnableFilter("Blacklist IDs");
	}

	public void OnBtnSandbox()
	{
		EnableFilter("SandBox");
	}

	public void OnBtnMinimise()
	{
		OnMinimisePressed.AttemptInvoke();
	}
	public void OnBtnGender()
	{
		OnGenderPressed.AttemptInvoke();
	}

	public void OnBtnOutput()
	{
		OnOutputPressed.AttemptInvoke();
	}

	public void OnBtnOutputClose()
	{
		OnOutputClosePressed.AttemptInvoke();
	}

	public void OnBtnDisabledCategoriesCopy()
	{
		OnDisabledCategoriesCopied.AttemptInvoke();
	}

	public void OnBtnExcludedTagsCopy()
	{
		OnExcludedTagsCopied.AttemptInvoke();
	}

	public void OnBtnRestrictedTagsCopy()
	{
		OnRestrictedTagsCopied.AttemptInvoke();
	}

	/// <summary>
	/// Hides the inner buttons and shows the filter view under the given title. ShowButtons
	/// reverses this.
	/// </summary>
	public void EnableFilter(string text)
	{
		m_TxtFilterName.text = text;
		m_InnerButtons.SetActive(false);
		m_Filters.SetActive(true);
	}

	public void ShowButtons()
	{
		m_Filters.SetActive(false);
		m_InnerButtons.SetActive(true);
	}

	public void Maximise()
	{
		m_PanelRect.anchoredPosition = new Vector2(0, 0);
	}

	public void Minimise()
	{
		// Slides the panel left by its own width, so a width of 400 gives position (-400, 0).
		// Maximise puts it back at (0, 0).
		m_PanelRect.anchoredPosition = new Vector2(0 - m_PanelRect.rect.width, 0);
	}

	public void ToggleOutput(bool state)
	{
		m_OutputPanel.SetActive(state);
	}

	/// <summary>
	/// The three setters fill the output fields. The matching copy buttons above only raise
	/// actions.
	/// </summary>
	public void SetDisabledCategoryInput(string value)
	{
		m_InputDisabledCategory.text = value;
	}

	public void SetExcludedInput(string value)
	{
		m_InputExcludedTags.text = value;
	}

	public void SetRestrictedInput(string value)
	{
		m_InputRestrictedTags.text = value;
	}

	public void OnBtnSearch()
	{
		// Passes the search field's text as it is at the moment of the press.
		OnSearchPressed.AttemptInvoke(m_InputSearch.text);
	}
}
