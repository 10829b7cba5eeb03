/*
 * Shared layout and identity data for shop scroller cells, exposed through three cell-information
 * interfaces. The list constructor sets only the row size, so the grid values keep their defaults
 * of a one-by-one size and span 1. The grid constructor leaves `CellSize` at 0.
 */
using UnityEngine;
using GARRAREX.UI;

public class ShopCellBaseData : iSingleCellInformation, iEnhancedScrollerCellInformation, iGridCellInformation
{
    public string CellIdentifier
    {
        get { return m_CellIdentifier; }
        set { m_CellIdentifier = value; }
    }
    private string m_CellIdentifier = string.Empty;

    public float CellSize
    {
        get { return m_CellSize; }
        set { m_CellSize = value; }
    }
    private float m_CellSize;

    public Vector2 GridCellSize
    {
        get { return m_GridSize; }
        set { m_GridSize = value; }
    }
    private Vector2 m_GridSize = Vector2.one;

    public int GridSpan
    {
        get { return m_GridSpan; }
        set { m_GridSpan = value; }
    }
    private int m_GridSpan = 1;

    public string Id
    {
        get { return m_Id; }
        set { m_Id = value; }
    }
    private string m_Id = string.Empty;

    public ShopCellBaseData(string id, string identifier, float cellSize)
    {
        m_Id = id;
        m_CellIdentifier = identifier;
        m_CellSize = cellSize;
    }

    public ShopCellBaseData(string id, string identifier, Vector2 gridSize, int span)
    {
        m_Id = id;
        m_CellIdentifier = identifier;
        m_GridSize = gridSize;
        m_GridSpan = span;
    }
}
