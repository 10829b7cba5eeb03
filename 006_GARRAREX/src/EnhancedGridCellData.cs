/*
 * Serializable inspector settings for EnhancedGridCell's generic Initialise: the prefab to spawn
 * plus the padding, cell size, spacing and orientation applied to its GridLayoutGroup.
 */
using UnityEngine;
using EnhancedUI.EnhancedScroller;
using System;

[System.Serializable]
public class EnhancedGridCellData
{
    /// <summary>
    /// Horizontal gives a single row in EnhancedGridCell; Vertical gives a single column.
    /// </summary>
    public enum Alignment
    {
        Horizontal,
        Vertical
    }


    [SerializeField] private GameObject m_Prefab = null;
    public GameObject Prefab => m_Prefab;

    [SerializeField] private RectOffset m_Padding = new RectOffset();
    public RectOffset Padding => m_Padding;

    [SerializeField] private Vector2 m_CellSize = Vector2.zero;
    public Vector2 CellSize => m_CellSize;

    [SerializeField] private Vector2 m_Spacing = Vector2.zero;
    public Vector2 Spacing => m_Spacing;

    [SerializeField] private Alignment m_Orientation = Alignment.Horizontal;
    public Alignment Orientation => m_Orientation;
}
