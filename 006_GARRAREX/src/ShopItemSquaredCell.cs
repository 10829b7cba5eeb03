/*
 * Shows one shop item as a square scroller cell, with its thumbnail and an owned marker. Init
 * stores the cell's Data and redraws at once, and RefreshCellView can redraw it again later from
 * that stored Data. OnPressed reports this cell's row index back through the stored callback.
 */
using UnityEngine;
using EnhancedUI.EnhancedScroller;
using Cysharp.Text;
using GARRAREX.UI.Components;
using static GARRAREX.Services;
using GARRAREX.Utils.Extensions;

public class ShopItemSquaredCell : EnhancedScrollerCellView
{
    [SerializeField]
    private GARRAREXImage m_ImgThumbnail;

    [SerializeField]
    private GARRAREXImage m_ImgOwned;

    private Data m_Data;

    //###############################################################################################

    public class Data
    {
        public ShopItem Item = null;
        public System.Action<int> OnPressedEvent = null;
        /// <summary>
        /// Defaults to -1, so a press on a cell whose Index was never set reports -1.
        /// </summary>
        public int Index = -1;
    }

    public void Init(Data data)
    {
        m_Data = data;

        RefreshCellView();
    }

    //###############################################################################################

    public override void RefreshCellView()
    {
        base.RefreshCellView();

        if (m_Data != null)
        {
            // Renames the GameObject to the cell identifier plus the item ID, for example
            // "Cell_42" for an identifier "Cell" and ID "42", so cells can be told apart in the
            // hierarchy.
            gameObject.name = ZString.Format("{0}_{1}", cellIdentifier, m_Data.Item.ID);

            m_ImgThumbnail.LoadImage(m_Data.Item, null, null);
            m_ImgOwned.gameObject.SetActive(User.IsItemOwned(m_Data.Item, false));
        }
    }

    //###############################################################################################

    public void OnPressed()
    {
        if (m_Data != null)
        {
            m_Data.OnPressedEvent.AttemptInvoke(m_Data.Index);
        }
    }

    //###############################################################################################
}
