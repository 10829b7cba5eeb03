using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One spinner for a whole list of cells: it shows while any cell's image is loading. Cells report
/// by id when their load starts and ends.
/// </summary>
public class AssetLoadingSpinner : MonoBehaviour
{
	[SerializeField] private GameObject m_Spinner;

	private readonly HashSet<string> m_Loading = new HashSet<string>();

	/// <summary>The cell with this id started (true) or ended (false) loading its image.</summary>
	public void OnCellImageLoading(string id, bool loading)
	{
		if (loading)
		{
			m_Loading.Add(id);
		}
		else
		{
			m_Loading.Remove(id);
		}

		m_Spinner.SetActive(m_Loading.Count > 0);
	}

	private void OnDisable()
	{
		m_Loading.Clear();
		m_Spinner.SetActive(false);
	}
}
