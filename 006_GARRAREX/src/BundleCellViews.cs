using System;
using EnhancedUI.EnhancedScroller;
using GARRAREX;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using UnityEngine;

/// <summary>One bundle of a bundle store row: its main image, name and price; pressing it opens it.</summary>
[Serializable]
public class BundleCellEntry
{
	[SerializeField] private GARRAREXImage m_ImgMain;
	[SerializeField] private GARRAREXTextMeshProUGUI m_TxtName;
	[SerializeField] private GARRAREXCost m_Cost;

	public void Setup(ShopItem bundle)
	{
		m_TxtName.text = bundle.Name;
		m_Cost.Initialise(bundle);
		bundle.AdditionalImageParams?.LoadMainImage((success, image) =>
		{
			if (success)
			{
				m_ImgMain.SetSprite(image.Sprite);
			}
		}, this);
	}
}

/// <summary>The cell of a bundle store row with one bundle.</summary>
public class BundleSingleCell : EnhancedScrollerCellView
{
	[SerializeField] private BundleCellEntry m_Entry;

	private BundleCellSingle m_Data;

	public void Setup(BaseCellData data)
	{
		m_Data = data as BundleCellSingle;
		if (m_Data != null)
		{
			m_Entry.Setup(m_Data.Bundle);
		}
	}

	public void OnBtnPressed()
	{
		m_Data?.OnPressed.AttemptInvoke(m_Data.Bundle);
	}
}

/// <summary>The cell of a bundle store row with two bundles.</summary>
public class BundleDoubleCell : EnhancedScrollerCellView
{
	[SerializeField] private BundleCellEntry m_EntryA;
	[SerializeField] private BundleCellEntry m_EntryB;

	private BundleCellDouble m_Data;

	public void Setup(BaseCellData data)
	{
		m_Data = data as BundleCellDouble;
		if (m_Data != null)
		{
			m_EntryA.Setup(m_Data.BundleA);
			m_EntryB.Setup(m_Data.BundleB);
		}
	}

	public void OnBtnAPressed()
	{
		m_Data?.OnPressed.AttemptInvoke(m_Data.BundleA);
	}

	public void OnBtnBPressed()
	{
		m_Data?.OnPressed.AttemptInvoke(m_Data.BundleB);
	}
}
