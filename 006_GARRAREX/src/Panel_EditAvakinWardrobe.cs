using System;
using System.Collections.Generic;
using Brivator;
using Cysharp.Threading.Tasks;
using GARRAREX;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using UnityEngine.UI;

/// <summary>One slot of the wardrobe: a saved look, or an empty place for a new one.</summary>
public class WardrobeCellData
{
	public OutfitConfig Look;
}

/// <summary>
/// The wardrobe: a list of the player's looks (one cell each), the selected look's name and the
/// buttons to equip, save over or delete it.
/// </summary>
public class Panel_EditAvakinWardrobe : Panel
{
#pragma warning disable 0649
	[SerializeField] private ScrollRect m_ScrollRect;
	[SerializeField] private RectTransform m_Content;
	[SerializeField] private WardrobeCell m_CellTemplate;
	[SerializeField] private GARRAREXTextMeshProUGUI m_TxtName;
	[SerializeField] private GARRAREXButton m_BtnSave;
	[SerializeField] private GARRAREXButton m_BtnDelete;
	[SerializeField] private GARRAREXButton m_BtnEquip;
#pragma warning restore

	public Action OnBackPressed;
	public Action OnNextPressed;
	public Action OnDeletePressed;
	public Action OnSavePressed;

	/// <summary>Fills a cell from its data (the cell, its index in the data).</summary>
	public Action<WardrobeCell, int> CellHandling;

	private readonly List<WardrobeCell> m_Cells = new List<WardrobeCell>();

	public void Initialise()
	{
		if (m_CellTemplate != null)
		{
			m_CellTemplate.gameObject.SetActive(false);
		}
		SetName(string.Empty);
		SetSave(false);
		SetDelete(false);
		SetEquip(false);
	}

	/// <summary>One cell per entry, each filled by CellHandling; the list is scrolled to startIndex.</summary>
	public async UniTask Reload(List<WardrobeCellData> data, int startIndex)
	{
		foreach (WardrobeCell cell in m_Cells)
		{
			if (cell != null)
			{
				Destroy(cell.gameObject);
			}
		}
		m_Cells.Clear();
		for (int i = 0; i < data.Count; ++i)
		{
			WardrobeCell cell = Instantiate(m_CellTemplate, m_Content, false);
			cell.gameObject.SetActive(true);
			m_Cells.Add(cell);
			CellHandling.AttemptInvoke(cell, i);
		}
		// The layout sizes the content at the end of the frame; scrolling waits for it.
		await UniTask.Yield();
		if (this != null && m_ScrollRect != null && data.Count > 1)
		{
			m_ScrollRect.horizontalNormalizedPosition = Mathf.Clamp01((float)Mathf.Max(startIndex, 0) / (data.Count - 1));
		}
	}

	/// <summary>The cell of the look with that id (cells are named by it); null when there is none.</summary>
	public WardrobeCell GetCell(string id)
	{
		return m_Cells.Find(cell => cell != null && cell.name == id);
	}

	public void SetName(string name)
	{
		m_TxtName.text = name;
	}

	public void SetSave(bool save)
	{
		m_BtnSave.interactable = save;
	}

	public void SetDelete(bool delete)
	{
		m_BtnDelete.gameObject.SetActive(delete);
	}

	public void SetEquip(bool equip)
	{
		m_BtnEquip.interactable = equip;
	}

	public void OnBtnBack() => OnBackPressed.AttemptInvoke();
	public void OnBtnNext() => OnNextPressed.AttemptInvoke();
	public void OnBtnDelete() => OnDeletePressed.AttemptInvoke();
	public void OnBtnSave() => OnSavePressed.AttemptInvoke();
}
