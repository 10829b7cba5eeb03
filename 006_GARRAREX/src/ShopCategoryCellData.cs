/*
 * Data for one category row: its display title, the sale and new banner flags, and the largest
 * discount. One constructor is for grid layout (size and span), the other for single-column layout
 * (row height).
 */
using UnityEngine;

public class ShopCategoryCellData : ShopTypeCellData<ItemPickerCategory>
{
    public string Title { get; }

    public bool HasSaleItems;
    public bool HasNewItems;
    /// <summary>
    /// Shown as a percentage in the sale banner text.
    /// </summary>
    public int HigherSaleDiscount;

    public ShopCategoryCellData(string id, string identifier, string title, Vector2 gridSize, int span) : base(id, identifier, gridSize, span)
    {
        Title = title;
    }

    public ShopCategoryCellData(string id, string identifier, string title, float cellSize = 120) : base(id, identifier, cellSize)
    {
        Title = title;
    }
}
