/*
 * Scroller cell for one item-picker category. Setup stores a CellData and redraws the cell.
 * RefreshCellView sets the label and picks the blue or purple background from the selected flag.
 * Pressing the cell passes its category to the data's callback.
 */
using System;

using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Cysharp.Text;

using GARRAREX;
using GARRAREX.Utils.Extensions;
using GARRAREX.UI.Components;

public class EditApartmentCategoryCell : EnhancedUI.EnhancedScroller.EnhancedScrollerCellView
{
	#region Serialized fields
	[SerializeField]
	private GARRAREXImage m_ImgBackground = null;
    
	[SerializeField]
	private GARRAREXTextMeshProUGUI m_TxtLabel = null;
    #endregion

	#region Members
	private CellData m_Data = null;

	private static readonly Color ColorUnselected = new Color(0.482f, 0.075f, 0.741f); // 7B13BD
	private static readonly Color ColorSelected = new Color(0.024f, 0.541f, 1.0f); // 068AFF
    #endregion

	#region Methods
	public class CellData
	{
		public string m_Label = null;
		public bool m_Selected = false;
		public ItemPickerCategory m_Category;
	    public Action<ItemPickerCategory> m_OnPressedEvent = null;
    }
	
	public void Setup(CellData data)
	{
		m_Data = data;
		RefreshCellView(); 
    }

    public override void RefreshCellView()
	{
		// With no data set, the cell keeps whatever it last showed.
		if(m_Data != null)
		{
			// The object name joins the scroller's cell identifier and the category key, so each
			// reused cell is named after the category it now shows.
			gameObject.name = ZString.Format("{0}_{1}", cellIdentifier, m_Data.m_Category.Key);

			m_TxtLabel.text = m_Data.m_Label;
            
			m_ImgBackground.color = (m_Data.m_Selected) ? ColorSelected : ColorUnselected;
        }
	}

    public void OnPressed()
	{
        m_Data?.m_OnPressedEvent.AttemptInvoke(m_Data.m_Category);
    }
    #endregion
}
