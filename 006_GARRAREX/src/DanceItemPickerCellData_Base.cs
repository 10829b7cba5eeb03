/*
 * Describes the rows of a dance item picker grid. Each subclass fixes its cell size, its
 * identifier and how many grid columns it spans, and adds the indexes or data its view needs.
 * CellName joins the identifier and text, and the views below use it as their GameObject name.
 */
using GARRAREX.UI;
using UnityEngine;
using Cysharp.Text;

public class DanceItemPickerCellData_Base : iGridCellInformation, iEnhancedScrollerCellInformation
{
    public Vector2 GridCellSize { get; set; }
    public string CellText { get; set; }
    /// <summary>
    /// Columns covered: folder, filter, line, message and save-lock rows use 2, while category and
    /// item cells use 1.
    /// </summary>
    public int GridSpan { get; set; }
    public string CellIdentifier { get; set; }
    /// <summary>
    /// Identifier DanceItemPicker_Item with text Wave gives DanceItemPicker_Item_Wave.
    /// </summary>
    public string CellName => ZString.Format("{0}_{1}", CellIdentifier, CellText);
}

public class DanceItemPickerCellData_Category : DanceItemPickerCellData_Base
{
    public int DataIndex;
    public string IconKey;
    /// <summary>
    /// Passed to the category view's TutorialTag.
    /// </summary>
    public string TagKey;

    public DanceItemPickerCellData_Category(string titleString, string iconKey, string tagKey, int index)
    {
        DataIndex = index;
        IconKey = iconKey;
        TagKey = tagKey;
        
        CellText = titleString;
        GridCellSize = new Vector2(200, 200);
        CellIdentifier = "DanceItemPicker_Category";
        GridSpan = 1;
    }
}

public class DanceItemPickerCellData_Filter : DanceItemPickerCellData_Base
{
    public int DataIndex;
    public int FolderIndex;
    
    public DanceItemPickerCellData_Filter(string itemText, int dataIndex, int catIndex)
    {
        CellText = itemText;
        
        DataIndex = dataIndex;
        // The constructor's catIndex becomes FolderIndex.
        FolderIndex = catIndex;
        
        GridCellSize = new Vector2(200, 88);
        CellIdentifier = "DanceItemPicker_Filter";
        GridSpan = 2;
    }
}

public class DanceItemPickerCellData_Folder : DanceItemPickerCellData_Base
{
    public int FolderIndex;
    public bool FolderCollapsible;
    public bool FolderEnabled;
    public bool FolderIcon;
    
    /// <summary>
    /// Static and shared, so the folder height can be read without creating a cell.
    /// </summary>
    public static readonly Vector2 s_CellSize = new Vector2(200, 88);

    public DanceItemPickerCellData_Folder(string title, int index, bool collapsible = true, bool enabled = true, bool icon = false)
    {
        CellText = title;
        GridCellSize = s_CellSize;
        CellIdentifier = "DanceItemPicker_Folder";
        GridSpan = 2;
        FolderIndex = index;
        FolderCollapsible = collapsible;
        FolderEnabled = enabled;
        FolderIcon = icon;
    }
}

public class DanceItemPickerCellData_Item : DanceItemPickerCellData_Base
{
	public int DataIndex;
	public int FolderIndex;
    public AnimationItem AnimationItem;
	
    public DanceItemPickerCellData_Item(AnimationItem item, string text, int dataIndex, int folderIndex = 0)
    {
        CellText = text;
        GridCellSize = new Vector2(200, 245);
        CellIdentifier = "DanceItemPicker_Item";
        GridSpan = 1;
        DataIndex = dataIndex;
		FolderIndex = folderIndex;
        AnimationItem = item;
    }
}

public class DanceItemPickerCellData_Line : DanceItemPickerCellData_Base
{
    /// <summary>
    /// Divider row with no text, 16 high and full width.
    /// </summary>
    public DanceItemPickerCellData_Line()
    {
        GridCellSize = new Vector2(200, 16);
        CellIdentifier = "DanceItemPicker_Line";
        GridSpan = 2;
    }
}

public class DanceItemPickerCellData_Message : DanceItemPickerCellData_Base
{
    public DanceItemPickerCellData_Message(string text)
    {
        CellText = text;
        GridCellSize = new Vector2(200, 245);
        CellIdentifier = "DanceItemPicker_Message";
        GridSpan = 2;
    }
}

public class DanceItemPickerCellData_SaveLock : DanceItemPickerCellData_Base
{
    public DanceItemPickerCellData_SaveLock(string itemText)
    {
        CellText = itemText;
        GridCellSize = new Vector2(200, 200);
        CellIdentifier = "DanceItemPicker_SaveLock";
        GridSpan = 2;
    }
}
