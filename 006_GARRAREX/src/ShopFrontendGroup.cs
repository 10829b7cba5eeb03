using System;
using System.Collections.Generic;
using GARRAREX.ConfigurationClasses;
using UnityEngine;

/// <summary>
/// One category group (a block of columns) of the V2 shop front end. Its cells fill
/// ShopFrontendLayout.RowCount rows column by column, in their layout order.
/// </summary>
public class ShopFrontendGroup : MonoBehaviour
{
	[SerializeField] private ShopFrontendCell m_CellPrefab;
	[SerializeField] private RectTransform m_Content;

	private readonly List<ShopFrontendCell> m_Cells = new List<ShopFrontendCell>();

	public int CellCount => m_Cells.Count;

	public bool IsReady => m_Cells.TrueForAll(cell => cell.IsReady);

	public void Initialise(ShopFrontendCategoryData data, Action<ShopFrontendCategoryData> onCellPressed)
	{
		ShopFrontendCell cell = Instantiate(m_CellPrefab, m_Content);
		cell.Initialise(data, onCellPressed);
		m_Cells.Add(cell);
		UpdateContentWidth();
	}

	public ShopFrontendCell GetCell(string id)
	{
		return m_Cells.Find(cell => cell.Id == id);
	}

	/// <summary>
	/// Returns whether a cell with that id was there.
	/// </summary>
	public bool DeleteCell(string id)
	{
		ShopFrontendCell cell = GetCell(id);
		if (cell == null)
		{
			return false;
		}

		m_Cells.Remove(cell);
		Destroy(cell.gameObject);
		UpdateContentWidth();
		return true;
	}

	public void SortCells()
	{
		m_Cells.Sort((a, b) => GetOrder(a).CompareTo(GetOrder(b)));
		for (int i = 0; i < m_Cells.Count; ++i)
		{
			m_Cells[i].transform.SetSiblingIndex(i);
		}
	}

	/// <summary>
	/// The group is as wide as its columns: the cells divided among the rows, rounded up.
	/// </summary>
	public void UpdateContentWidth()
	{
		int columns = (m_Cells.Count + ShopFrontendLayout.RowCount - 1) / ShopFrontendLayout.RowCount;
		RectTransform rect = (RectTransform)transform;
		rect.sizeDelta = new Vector2(Mathf.Max(1, columns) * ShopFrontendLayout.CellSize, ShopFrontendLayout.Height);
	}

	public void UpdateCellSize()
	{
		foreach (ShopFrontendCell cell in m_Cells)
		{
			cell.UpdateSize();
		}
	}

	private static int GetOrder(ShopFrontendCell cell)
	{
		return cell.Data?.EntryData?.Order ?? 0;
	}
}
