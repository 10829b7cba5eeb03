/*
 * Pools child cell views inside one grid-layout cell of an EnhancedScroller, keyed by a string (a
 * type name or a cell identifier), and lays them out in a single row or column. Each Initialise
 * overload first applies layout settings through SetData or UpdateData, then calls
 * CheckCachedPrefabTypes, which hides every pooled child and makes sure a pool list exists for the
 * key. Its loop reuses pooled views by position, spawns new ones through SpawnCell when the pool
 * is too short, and hands each view and its position to the cellSetup callback.
 */
using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using UnityEngine.UI;
using GARRAREX;
using GARRAREX.UI;



public class EnhancedGridCell : EnhancedScrollerCellView
{
    /// <summary>
    /// Views spawned so far, per key; this class only appends to these lists and toggles the views'
    /// active state.
    /// </summary>
    private Dictionary<string, List<EnhancedScrollerCellView>> m_SpawnedObjects
        = new Dictionary<string, List<EnhancedScrollerCellView>>();
    private GridLayoutGroup m_Grid = null;
    public RectTransform Rect { get; private set; } = null;
    public int CellDataIndex { get; set; }

    /// <summary>
    /// Set by the first SetData(EnhancedGridCellData) call only; later calls with other data leave
    /// it and the grid unchanged.
    /// </summary>
    private EnhancedGridCellData m_Data = null;

    private void Awake()
    {
        m_Grid = transform.GetComponent<GridLayoutGroup>();
        Rect = transform.GetComponent<RectTransform>();
    }

    /// <summary>
    /// The pool key is typeof(T).Name, so all cells of one component type share a pool. Slot i
    /// takes the i-th pooled view or a new instance of data.Prefab, and cellSetup receives that
    /// object's T component.
    /// </summary>
    public void Initialise<T>(EnhancedScrollerCellView prefabObject, EnhancedGridCellData data, int cellCount, System.Action<T, int> cellSetup)
    {
        SetData(data);

        GameObject cellObj = null;
        T cell = default(T);

        string key = typeof(T).Name;
        CheckCachedPrefabTypes(key);

        for (int i = 0; i < cellCount; i++)
        {
            if (m_SpawnedObjects.ContainsKey(key) && m_SpawnedObjects[key].Count <= i)
            {
                cellObj = SpawnCell(data.Prefab);
                m_SpawnedObjects[key].Add(cellObj.GetComponent<EnhancedScrollerCellView>());
            }
            else if (m_SpawnedObjects.ContainsKey(key))
            {
                cellObj = m_SpawnedObjects[key][i].gameObject;
            }
            else
            {
                LogService.LogError("Trying to instantiate a cell when key doesnt exist");
            }

            if (cellObj != null)
            {
                cell = cellObj.GetComponent<T>();
                cellSetup?.Invoke(cell, i);
            }
            else
            {
                LogService.LogError("Some how created a null cell in grid cells :(");
            }
        }

        // Views at positions below cellCount end up active and the rest inactive: with 5 pooled
        // and cellCount 3, views 0 to 2 show and 3 and 4 stay hidden.
        if (m_SpawnedObjects.ContainsKey(key))
        {
            for (int i = 0; i < m_SpawnedObjects[key].Count; i++)
            {
                m_SpawnedObjects[key][i].gameObject.SetActive(i < cellCount);
            }
        }
    }

    /// <summary>
    /// Hides the pooled views of every key, not only prefabID, so a previously used key stays
    /// hidden unless a later loop reactivates it. Adding the empty list lets callers index
    /// m_SpawnedObjects[prefabID] without a missing-key error.
    /// </summary>
    private void CheckCachedPrefabTypes(string prefabID)
    {
        //Make all new prefabs holders inactive
        foreach (KeyValuePair<string, List<EnhancedScrollerCellView>> keys in m_SpawnedObjects)
        {
            for (int i = 0; i < keys.Value.Count; i++)
            {
                keys.Value[i].gameObject.SetActive(false);
            }
        }

        if (m_SpawnedObjects.ContainsKey(prefabID) == false)
        {
            m_SpawnedObjects.Add(prefabID, new List<EnhancedScrollerCellView>());
        }
    }


    /// <summary>
    /// Returns the pool's own list, inactive views included, so changes to it change the pool; for
    /// an unknown identifier TryGetValue overwrites gridCells with null and null is returned.
    /// </summary>
    public List<EnhancedScrollerCellView> GetGridCells(string cellIdentifier)
    {
        List<EnhancedScrollerCellView> gridCells = new List<EnhancedScrollerCellView>();
        m_SpawnedObjects.TryGetValue(cellIdentifier, out gridCells);

        return gridCells;
    }

    /// <summary>
    /// cellIdentifiers gives the template key for each position in order, and every entry must be a
    /// key of templateCells, since only those keys get pool lists. dataCount is passed on as the
    /// index used for the cell size.
    /// </summary>
    public void Initialise(Dictionary<string, EnhancedScrollerCellView> templateCells, List<string> cellIdentifiers,
        GARRAREXGridScrollData data, int cellCount, System.Action<EnhancedScrollerCellView, int> cellSetup, int dataCount, string templateID = "")
    {
        SetData(data,dataCount);

        foreach(KeyValuePair<string, EnhancedScrollerCellView> pair in templateCells)
        {
            CheckCachedPrefabTypes(pair.Key);
        }

        GameObject cellObj = null;
        // Counts how many views of each identifier this call has used, so the n-th occurrence
        // takes the n-th pooled view: for ["a","b","a"], position 0 gets a[0], position 1 gets
        // b[0] and position 2 gets a[1].
        Dictionary<string, int> usedCounts = new Dictionary<string, int>();

        for (int i = 0; i < cellIdentifiers.Count; i++)
        {
            int index = 0;
            int used = 0;
            usedCounts.TryGetValue(cellIdentifiers[i], out used);
            usedCounts[cellIdentifiers[i]] = used + 1;
            if (m_SpawnedObjects[cellIdentifiers[i]].Count <= used)
            {
                LogService.Log("FRESH CELL "+cellIdentifiers[i]);
                cellObj = SpawnCell(templateCells[cellIdentifiers[i]].gameObject, templateID);
                m_SpawnedObjects[cellIdentifiers[i]].Add(cellObj.GetComponent<EnhancedScrollerCellView>());
                index = m_SpawnedObjects[cellIdentifiers[i]].Count - 1;
            }
            else
            {
                LogService.Log("Cached CELL " + cellIdentifiers[i]);

                cellObj = m_SpawnedObjects[cellIdentifiers[i]][used].gameObject;

                index = used;
            }

            
            cellObj.gameObject.SetActive(true);
            // Sets the child order to the order of cellIdentifiers, so the layout group places
            // reused views correctly.
            cellObj.transform.SetSiblingIndex(i);
            LogService.Log("Count " + m_SpawnedObjects[cellIdentifiers[i]].Count.ToString());


            cellSetup?.Invoke(m_SpawnedObjects[cellIdentifiers[i]][index], i);
        }
    }

    /// <summary>
    /// Position i reuses the i-th pooled view or spawns one; views past cellCount stay hidden
    /// because CheckCachedPrefabTypes already hid the whole pool.
    /// </summary>
    public void Initialise(GameObject prefabObject, string cellIdentifier,
        GARRAREXGridScrollData data, int cellCount, System.Action<EnhancedScrollerCellView, int> cellSetup, int dataCount, string templateID = "")
    {
        SetData(data,dataCount);

        CheckCachedPrefabTypes(cellIdentifier);

        GameObject cellObj = null;

        for (int i = 0; i < cellCount; i++)
        {
            if (m_SpawnedObjects[cellIdentifier].Count <= i)
            {
                cellObj = SpawnCell(prefabObject, templateID);
                m_SpawnedObjects[cellIdentifier].Add(cellObj.GetComponent<EnhancedScrollerCellView>());
            }
            else
            {
                cellObj = m_SpawnedObjects[cellIdentifier][i].gameObject;
            }

            cellObj.gameObject.SetActive(true);
            cellSetup?.Invoke(m_SpawnedObjects[cellIdentifier][i], i);
        }
    }

    private void SetData(GARRAREXGridScrollData data, int currentDataIndex)
    {
        UpdateData(data, currentDataIndex);
    }

    /// <summary>
    /// Applies the settings on every call. One Spacing value is used for both axes; Horizontal
    /// gives a single left-aligned row, any other orientation a single top-centred column.
    /// </summary>
    public void UpdateData(GARRAREXGridScrollData data, int currentDataIndex = 0)
    {
        if(m_Grid == null)
        {
            m_Grid = transform.GetComponent<GridLayoutGroup>();
        }

        m_Grid.padding = data.Padding;
        m_Grid.cellSize = data.GetCellSize(currentDataIndex);
        m_Grid.spacing = new Vector2(data.Spacing, data.Spacing);

        if (data.Orientation == GARRAREXGridScrollData.Alignment.Horizontal)
        {
            m_Grid.startAxis = GridLayoutGroup.Axis.Horizontal;
            m_Grid.constraint = GridLayoutGroup.Constraint.FixedRowCount;
            m_Grid.constraintCount = 1;
            m_Grid.childAlignment = TextAnchor.MiddleLeft;
        }
        else
        {
            m_Grid.startAxis = GridLayoutGroup.Axis.Vertical;
            m_Grid.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
            m_Grid.constraintCount = 1;
            m_Grid.childAlignment = TextAnchor.UpperCenter;
        }
    }
    /// <summary>
    /// Once m_Data is set this does nothing; spacing here is taken per axis from the Vector2.
    /// </summary>
    private void SetData(EnhancedGridCellData data)
    {
        if (m_Grid == null)
        {
            m_Grid = transform.GetComponent<GridLayoutGroup>();
        }



        if (m_Data == null)
        {
            m_Data = data;

            m_Grid.padding = m_Data.Padding;
            m_Grid.cellSize = m_Data.CellSize;
            m_Grid.spacing = m_Data.Spacing;

            if(m_Data.Orientation == EnhancedGridCellData.Alignment.Horizontal)
            {
                m_Grid.startAxis = GridLayoutGroup.Axis.Horizontal;
                m_Grid.constraint = GridLayoutGroup.Constraint.FixedRowCount;
                m_Grid.constraintCount = 1;

                m_Grid.childAlignment = TextAnchor.MiddleLeft;
            }
            else
            {
                m_Grid.startAxis = GridLayoutGroup.Axis.Vertical;
                m_Grid.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
                m_Grid.constraintCount = 1;

                m_Grid.childAlignment = TextAnchor.UpperCenter;
            }
        }
    }

    /// <summary>
    /// A non-null prefab is instantiated under this transform and wins over templateID; otherwise a
    /// non-empty templateID clones through PanelCreator, named from CellDataIndex followed by the
    /// number of pool keys (index 4 with 2 keys gives "42"). The object is reset to unit scale and
    /// given a LayoutElement if it lacks one.
    /// </summary>
    private GameObject SpawnCell(GameObject prefab, string templateID = null)
    {
        GameObject obj = null;

        if (prefab != null)
        {
            obj = Instantiate(prefab, transform);
        }
        else if (!string.IsNullOrEmpty(templateID))
        {
            string cloneName = CellDataIndex.ToString() + m_SpawnedObjects.Count.ToString();

            obj = Homebrew.Core.PanelCreator.CloneScrollerCell(gameObject, templateID, cloneName);
        }

        obj.transform.localScale = Vector3.one;

        obj.GetOrAddComponent<LayoutElement>();

        return obj;
    }
}
