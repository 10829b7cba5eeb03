/*
 * Shows a paged grid of clickable cells, each bound to one item of an array held in the panel's
 * data bucket. ParseElementData reads the grid settings and binds to the array's count.
 * SetupElementData uses those fields to build rows × cols cell button child objects; unless
 * multi-select is on, it wires them so only one cell stays selected. Each count or page change
 * reaches OnDataEvent, which works out the last page, clamps the visible page and calls
 * RefreshCellButtons. That method swaps the per-cell bindings over to the current page's items and
 * resets cells that lie past the array's end. NextPage and PreviousPage move the page and write it
 * back to the bucket, and page listeners are told through _onPageChange.
 */
using System.Collections.Generic;
using Cysharp.Text;
using Homebrew.Components;
using Homebrew.Core;
using Homebrew.Data;
using Homebrew.Layouts;
using Homebrew.Panels;
using GARRAREX;
using static GARRAREX.Services;

namespace Homebrew.Elements
{
    public class CellGridElement : AbstractHomebrewElement
    {
        /// <summary>
        /// Key added to each item's path to bind the cell image. It stays "image" unless a
        /// plain-string CellImageKey replaces it.
        /// </summary>
        private string _cellImageKey = "image";
        private GridLayout _layoutGroup;
        private int _rows;
        private int _cols;

        /// <summary>
        /// Zero-based index of the page being shown. It is clamped to _finalPage whenever the count
        /// shrinks.
        /// </summary>
        private int _visiblePage;
        /// <summary>
        /// Zero-based index of the last page with any items, worked out from the count in
        /// OnDataEvent.
        /// </summary>
        private int _finalPage;
        /// <summary>
        /// True once the starting page is known. That happens when Page is missing or a literal, or
        /// after the first Page data event.
        /// </summary>
        private bool _pageInitDone;

        private System.Action _onPageChange;

        /// <summary>
        /// Maps an attribute to the bucket path it was bound to. Only Page is ever added, and
        /// UpdateDataBucket writes page moves back through it.
        /// </summary>
        private Dictionary<string, string> _attributeDataPaths = new Dictionary<string, string>();

        private const string RootDataPathAttribute = "RootDataPath";
        private const string CellImageAttribute = "CellImage";
        private const string CellSelectedAttribute = "CellSelected";
        private const string CellEnabledAttribute = "CellEnabled";
        private const string CellLoadingAttribute = "CellLoading";
        private const string PageAttribute = "Page";
        private const string CellSizeAttribute = "CellSize";
        private const string CellEnabledBackgroundAttribute = "CellEnabledBackground";
        private const string CellDisabledBackgroundAttribute = "CellDisabledBackground";
        private const string CellSelectBorderAttribute = "CellSelectBorder";
        private const string CellDeselectBorderAttribute = "CellDeselectBorder";
        private const string CellDisabledBorderAttribute = "CellDisabledBorder";
        private const string CellEmptyBorderAttribute = "CellEmptyBorder";
        private const string CellCornerImageAttribute = "CellCornerImage";
        private const string CellCornerImageEnabledAttribute = "CellCornerImageEnabled";
        private const string CellCornerImageOffsetAttribute = "CellCornerImageOffset";
        private const string CellCornerImageWidthAttribute = "CellCornerImageWidth";
        private const string CellCornerImageHeightAttribute = "CellCornerImageHeight";
        private const string ShowSpinnerAttribute = "ShowSpinner";

        //data set variables
        private int _startIndex;
        /// <summary>
        /// Together with _startIndex, this is the half-open range of array indices on the current
        /// page. For example, page 2 of a 3×4 grid covers 24 up to 36.
        /// </summary>
        private int _endIndex;
        /// <summary>
        /// Item count from the last RootDataPath count event. It is 0 when the event value is not
        /// an int.
        /// </summary>
        private int _arrayCount;
        private bool _cellMultiSelect;
        private string _cellActionRef;
        private string _cellResponse;
        private string _cellSize;
        private string _cellEnabledBackground;
        private string _cellDisabledBackground;
        private string _cellSelectBorder;
        private string _cellDeselectBorder;
        private string _cellDisabledBorder;
        private string _cellEmptyBorder;
        /// <summary>
        /// The selected, enabled and loading keys are each added to an item path to bind that cell
        /// state. A null or empty key leaves that state unbound.
        /// </summary>
        private string _cellSelectedKey;
        private string _cellEnabledKey;
        private string _cellLoadingKey;
        private bool _showSpinner;
        //corner image
        private string _cellCornerImage;
        private string _cellCornerImageEnabledKey;
        private string _cellCornerImageOffset;
        private string _cellCornerImageWidth;
        private string _cellCornerImageHeight;
        /// <summary>
        /// One button per visible slot, in slot order. Slot n shows array index _startIndex + n.
        /// </summary>
        private List<CellButtonElement> _cellButtonElements;
        /// <summary>
        /// Bindings for the current page's cells. It stays null until the first RefreshCellButtons,
        /// and OnDataEvent uses that null to tell that nothing has been drawn yet.
        /// </summary>
        private List<AttributeBinding> _cellAttributeBindings;
        /// <summary>
        /// Page size, rows × cols. For example, 3 rows and 4 columns give 12.
        /// </summary>
        private int _visibleCellsCount;
        /// <summary>
        /// Only fetched when Page or RootDataPath is bound by path. While it is null, no value is
        /// written to any bucket.
        /// </summary>
        private string _bucketName;
        /// <summary>
        /// Cleaned root path of the item array. It is used to build per-item paths and to pull
        /// indices back out of event paths.
        /// </summary>
        private string _arrayDataPathRoot;
        /// <summary>
        /// Image a cell shows after ResetCell, until its bound image value arrives.
        /// </summary>
        private const string EmptyImage = "Common/empty";

        /// <summary>
        /// Gives the base CellGridComponent as the component type to create for this element.
        /// </summary>
        public CellGridElement(
            string elementID, string parentID, string panelRef,
            Dictionary<string, object> elementData
        ) : base(elementID, typeof(CellGridComponent), parentID, panelRef, elementData) { }

        protected override void ParseElementData(Dictionary<string, object> elementData)
        {
            // Set when any attribute is bound by path, so that the bucket name is fetched once at
            // the end.
            bool requiresDataBucket = false;

            if (elementData.ContainsKey("CellAction"))
            {
                if (elementData["CellAction"] is string cellActionRef && Homebrew.Core.Utils.ValidDataPath(cellActionRef))
                {
                    _cellActionRef = cellActionRef;
                    // Removed before base.ParseElementData sees the data. The path is instead
                    // handed to every cell button as its Action.
                    elementData.Remove("CellAction");
                }
                else
                {
                    LogService.LogError("Homebrew cell grid require valid data path for 'CellAction': " +
                                        elementData["CellAction"]);
                }
            }

            if (elementData.ContainsKey("Rows"))
            {
                // Rows and Cols fix how many buttons SetupElementData creates, so a data path is
                // refused here. In that case the value stays 0.
                if (Homebrew.Core.Utils.ValidDataPath(elementData["Rows"]))
                {
                    LogService.LogError(
                        "Homebrew cell grid does not support data paths for 'Rows': " + elementData["Rows"]);
                }
                else
                {
                    // Convert.ToInt32 accepts numbers and numeric strings. A non-numeric string
                    // throws a FormatException.
                    _rows = System.Convert.ToInt32(elementData["Rows"]);
                }
            }

            if (elementData.ContainsKey("Cols"))
            {
                if (Homebrew.Core.Utils.ValidDataPath(elementData["Cols"]))
                {
                    LogService.LogError(
                        "Homebrew cell grid does not support data paths for 'Cols': " + elementData["Cols"]);
                }
                else
                {
                    _cols = System.Convert.ToInt32(elementData["Cols"]);
                }
            }

            if (elementData.ContainsKey(PageAttribute))
            {
                // A path-bound page is stored for write-back, and _pageInitDone stays false until
                // a Page data event arrives. A literal page counts as known at once.
                if (elementData[PageAttribute] is string pageDataPath && Homebrew.Core.Utils.ValidDataPath(pageDataPath))
                {
                    _attributeDataPaths.Add(PageAttribute, pageDataPath);
                    requiresDataBucket = true;
                }
                else
                {
                    _visiblePage = System.Convert.ToInt32(elementData[PageAttribute]);
                    _pageInitDone = true;
                }
            }
            else
            {
                // With no Page attribute, the grid starts on page 0 and the page counts as known.
                _pageInitDone = true;
            }

            if (elementData.ContainsKey("CellMultiSelect"))
            {
                if (Homebrew.Core.Utils.ValidDataPath(elementData["CellMultiSelect"]))
                {
                    LogService.LogError("Homebrew cell grid does not support data paths for 'CellMultiSelect': " +
                                        elementData["CellMultiSelect"]);
                }
                else
                {
                    // When true, no selection listeners are attached, so several cells can be
                    // selected at once.
                    _cellMultiSelect = System.Convert.ToBoolean(elementData["CellMultiSelect"]);
                }
            }

            // The key attributes below accept only plain strings. A non-string value is skipped
            // without a log.
            if (elementData.ContainsKey("CellImageKey") && elementData["CellImageKey"] is string cellImageKey)
            {
                if (Homebrew.Core.Utils.ValidDataPath(cellImageKey))
                {
                    LogService.LogError("Homebrew cell grid does not support data paths for 'CellImageKey': " +
                                        elementData["CellImageKey"]);
                }
                else
                {
                    _cellImageKey = cellImageKey; 
                }
            }

            if (elementData.ContainsKey("CellSelectedKey") && elementData["CellSelectedKey"] is string cellSelectedKey)
            {
                if (Homebrew.Core.Utils.ValidDataPath(cellSelectedKey))
                {
                    LogService.LogError("Homebrew cell grid does not support data paths for 'CellSelectedKey': " +
                                        elementData["CellSelectedKey"]);
                }
                else
                {
                    _cellSelectedKey = cellSelectedKey;
                }
            }

            if (elementData.ContainsKey("CellEnabledKey") && elementData["CellEnabledKey"] is string cellEnabledKey)
            {
                if (Homebrew.Core.Utils.ValidDataPath(cellEnabledKey))
                {
                    LogService.LogError("Homebrew cell grid does not support data paths for 'CellEnabledKey': " +
                                        elementData["CellEnabledKey"]);
                }
                else
                {
                    _cellEnabledKey = cellEnabledKey;
                }
            }

            if (elementData.ContainsKey("CellLoadingKey") && elementData["CellLoadingKey"] is string cellLoadingKey)
            {
                if (Homebrew.Core.Utils.ValidDataPath(cellLoadingKey))
                {
                    LogService.LogError("Homebrew cell grid does not support data paths for 'CellLoadingKey': " +
                                        elementData["CellLoadingKey"]);
                }
                else
                {
                    _cellLoadingKey = cellLoadingKey;
                }
            }

            if (elementData.ContainsKey("CellCornerImageEnabledKey") &&
                elementData["CellCornerImageEnabledKey"] is string cellCornerImageEnabledKey)
            {
                if (Homebrew.Core.Utils.ValidDataPath(cellCornerImageEnabledKey))
                {
                    LogService.LogError("Homebrew cell grid does not support data paths for 'CellCornerImageEnabledKey': " +
                                        elementData["CellCornerImageEnabledKey"]);
                }
                else
                {
                    _cellCornerImageEnabledKey = cellCornerImageEnabledKey; 
                }
            }

            // Binds to the array's count rather than its items. Every count change arrives at
            // OnDataEvent under RootDataPathAttribute. A value that is not a valid path is ignored
            // without a log.
            if (elementData.TryGetValue(RootDataPathAttribute, out object value))
            {
                if (value is string rootDataPath && Homebrew.Core.Utils.ValidDataPath(rootDataPath))
                {
                    requiresDataBucket = true;
                    _arrayDataPathRoot = Homebrew.Core.Utils.CleanDataPath(rootDataPath);
                    AttributeBinding arrayCountAttributeBinding = new AttributeBinding(
                        Utils.PrepareArrayCountDataPath(rootDataPath),
                        RootDataPathAttribute,
                        OnDataEvent,
                        ContextID
                    );
                    AttributeBindings.Add(arrayCountAttributeBinding);
                }
            }
            else
            {
                // Without it, _arrayDataPathRoot stays null, and item paths are built from a null
                // root.
                LogService.LogError("Homebrew cell grid requires 'RootDataPath'");
            }

            if (elementData.ContainsKey("Response"))
            {
                if (elementData["Response"] is string cellResponse)
                {
                    _cellResponse = cellResponse;
                    // Removed from the data passed to the base and forwarded to each cell button
                    // as its Response.
                    elementData.Remove("Response");
                }
                else
                {
                    LogService.LogError("Homebrew cell grid require valid data path for 'Response': " +
                                        elementData["Response"]);
                }
            }

            // The style attributes below are kept only when they are strings, and they stay in
            // elementData. A non-string value becomes null, so the cells get no such setting.
            if (elementData.TryGetValue(CellSizeAttribute, out object cellSize))
            {
                _cellSize = cellSize as string;
            }

            if (elementData.TryGetValue(CellEnabledBackgroundAttribute, out object enabledBackground))
            {
                _cellEnabledBackground = enabledBackground as string;
            }

            if (elementData.TryGetValue(CellDisabledBackgroundAttribute, out object disabledBackground))
            {
                _cellDisabledBackground = disabledBackground as string;
            }

            if (elementData.TryGetValue(CellSelectBorderAttribute, out object selectBorder))
            {
                _cellSelectBorder = selectBorder as string;
            }

            if (elementData.TryGetValue(CellDeselectBorderAttribute, out object deselectBorder))
            {
                _cellDeselectBorder = deselectBorder as string;
            }

            if (elementData.TryGetValue(CellDisabledBorderAttribute, out object disabledBorder))
            {
                _cellDisabledBorder = disabledBorder as string;
            }

            if (elementData.TryGetValue(CellEmptyBorderAttribute, out object emptyBorder))
            {
                _cellEmptyBorder = emptyBorder as string;
            }

            if (elementData.TryGetValue(ShowSpinnerAttribute, out object showSpinner))
            {
                // Passed to every cell button, including when it is false.
                _showSpinner = System.Convert.ToBoolean(showSpinner);
            }

            if (elementData.TryGetValue(CellCornerImageAttribute, out object cornerImage))
            {
                _cellCornerImage = cornerImage as string;
            }

            if (elementData.TryGetValue(CellCornerImageOffsetAttribute, out object cornerImageOffset))
            {
                _cellCornerImageOffset = cornerImageOffset as string;
            }

            if (elementData.TryGetValue(CellCornerImageWidthAttribute, out object cornerImageWidth))
            {
                _cellCornerImageWidth = cornerImageWidth as string;
            }

            if (elementData.TryGetValue(CellCornerImageHeightAttribute, out object cornerImageHeight))
            {
                _cellCornerImageHeight = cornerImageHeight as string;
            }

            if (requiresDataBucket)
            {
                // Looked up once, here, after every path-bound attribute has been seen.
                _bucketName = Utils.FetchPanelBucketName(PanelRef);
            }

            // The base gets the dictionary with CellAction and Response already removed if they
            // were taken above.
            base.ParseElementData(elementData);
        }

        protected override void SetupElementData(Dictionary<string, object> elementData)
        {
            //Setup layout
            _layoutGroup = new GridLayout(elementData);
            // The grid layout is limited to _cols columns and _rows rows, matching the number of
            // buttons built below.
            _layoutGroup.SetConstraintCount(_cols, _rows);

            _visibleCellsCount = _rows * _cols;

            // One child object per visible cell. Both lists are sized to the page size so that
            // slot n matches index n.
            MacroObjects = new List<HomebrewObjectData>(_visibleCellsCount);
            _cellButtonElements = new List<CellButtonElement>(_visibleCellsCount);

            //Create the cell buttons
            for (int i = 0; i < _visibleCellsCount; ++i)
            {
                // Per-cell component data. It holds only the settings that were given, and some
                // keys are renamed for the button (for example CellEnabledBackground becomes
                // EnabledBackground).
                var cellButtonData = new Dictionary<string, object>
                {
                    ["ElementType"] = "CellButton",
                    [ShowSpinnerAttribute] = _showSpinner
                };

                if (_cellActionRef != null)
                {
                    cellButtonData.Add("Action", _cellActionRef);
                }

                if (_cellResponse != null)
                {
                    cellButtonData.Add("Response", _cellResponse);
                }

                if (_cellSize != null)
                {
                    cellButtonData.Add(CellSizeAttribute, _cellSize);
                }

                if (_cellEnabledBackground != null)
                {
                    cellButtonData.Add("EnabledBackground", _cellEnabledBackground);
                }

                if (_cellDisabledBackground != null)
                {
                    cellButtonData.Add("DisabledBackground", _cellDisabledBackground);
                }

                if (_cellSelectBorder != null)
                {
                    cellButtonData.Add("SelectBorder", _cellSelectBorder);
                }

                if (_cellDeselectBorder != null)
                {
                    cellButtonData.Add("DeselectBorder", _cellDeselectBorder);
                }

                if (_cellDisabledBorder != null)
                {
                    cellButtonData.Add("DisabledBorder", _cellDisabledBorder);
                }

                if (_cellEmptyBorder != null)
                {
                    cellButtonData.Add("EmptyBorder", _cellEmptyBorder);
                }

                if (_cellCornerImage != null)
                {
                    cellButtonData.Add("CornerImagePath", _cellCornerImage);
                }

                if (_cellCornerImageOffset != null)
                {
                    cellButtonData.Add("CornerImageOffset", _cellCornerImageOffset);
                }

                if (_cellCornerImageWidth != null)
                {
                    cellButtonData.Add("CornerImageWidth", _cellCornerImageWidth);
                }

                if (_cellCornerImageHeight != null)
                {
                    cellButtonData.Add("CornerImageHeight", _cellCornerImageHeight);
                }

                // Child IDs take the form elementID_cell_i, and each child stretches to fill its
                // grid slot.
                var cellElement = new Dictionary<string, object>()
                {
                    ["ID"] = ElementID + "_cell_" + i,
                    ["UseRefSize"] = false,
                    ["Anchor"] = "StretchAll",
                    ["Components"] = new[] { cellButtonData },
                };

                // Built from the cell dictionary. Its Elements are searched below for the cell's
                // button.
                var macroObjData = new HomebrewObjectData(cellElement, PanelRef, ElementID);
                MacroObjects.Add(macroObjData);

                // Get the button element, so we can Toggle all the other cells
                foreach (AbstractHomebrewElement element in macroObjData.Elements)
                {
                    // Only the first CellButtonElement of each cell is kept.
                    if (!(element is CellButtonElement cellButtonElem)) continue;

                    _cellButtonElements.Add(cellButtonElem);
                    // In multi-select mode, cells toggle independently, so no listener is added.
                    if (_cellMultiSelect)
                    {
                        break;
                    }
                    
                    // Copied so that each delegate captures its own slot rather than the shared
                    // loop variable.
                    int index = i;
                    // When this cell is selected, every other selected cell is deselected and
                    // false is written to its item. Then true is written for this cell's item. For
                    // example, picking slot 2 while slot 5 is on writes false at slot 5's data
                    // path index and true at slot 2's.
                    cellButtonElem.AddButtonSelectedListener(delegate
                    {
                        for (int j = 0; j < _visibleCellsCount; j++)
                        {
                            if (j == index || !_cellButtonElements[j].Selected) continue;

                            _cellButtonElements[j].SetSelected(false);
                            UpdateCellDataBucket(_cellSelectedKey, _cellButtonElements[j].GetDataPathIndex(), false);
                        }

                        UpdateCellDataBucket(_cellSelectedKey, _cellButtonElements[index].GetDataPathIndex(), true);
                    });
                    break;
                }
            }
        }

        /// <summary>
        /// Does nothing, so activation requests for the grid are ignored.
        /// </summary>
        public override void SetActive(bool active)
        {
        }

        /// <summary>
        /// Applies the grid layout built in SetupElementData to the component and returns it.
        /// </summary>
        public override object PopulateComponent(object componentObject)
        {
            _layoutGroup.SetupLayoutComponent(componentObject);
            return _layoutGroup;
        }
        
        
        protected override void OnDataEvent(DataEvent dataEvent, string panelID, string bucketName, string attribute, string dataPath, string contextId, object value)
        {
            switch (attribute)
            {
                case RootDataPathAttribute:
                    // The old last page and count are kept so the code can tell whether listeners
                    // or cells need an update.
                    int previousPage = _finalPage;
                    int previousCount = _arrayCount;
                     
                    _arrayCount = (value as int?).GetValueOrDefault();
                    
                    // Example with 12 cells: 25 items give 25 / 12 = 2, remainder 1, so the last
                    // page is 2 (pages 0 to 2). 24 items give 2 with remainder 0, so it drops to
                    // 1. 0 items stay on page 0.
                    _finalPage = _arrayCount / _visibleCellsCount; //floor integer
                    if (_arrayCount % _visibleCellsCount == 0 && _finalPage != 0) //adjust for nice divisors
                    {
                        _finalPage--;
                    }

                    bool refreshButtons = false;
                    
                    //if page is now out of range
                    if (_visiblePage > _finalPage)
                    {
                        // For example, if the count shrinks from 25 to 10 while page 2 is showing,
                        // the last page becomes 0 and the grid jumps to 0.
                        _visiblePage = _finalPage;
                        refreshButtons = true;
                    }
                    
                    // The first count that arrives after the page is known, with nothing drawn
                    // yet, forces the first draw.
                    refreshButtons |= _pageInitDone && _cellAttributeBindings == null; //check if no bindings bound page is page is 0
                    // A changed count only needs a redraw here when the added or removed items
                    // overlap the visible page.
                    refreshButtons |= _arrayCount != previousCount && _cellAttributeBindings != null && System.Math.Min(previousCount, _arrayCount) < _endIndex && System.Math.Max(previousCount, _arrayCount) > _startIndex; //check the changed items overlap the visible page 
                    refreshButtons |= _arrayCount < previousCount; //fewer elements possibly scrolled empty
                    if (refreshButtons)
                    {
                        // Passes the old count so that only cells for newly added items are reset,
                        // when the page itself has not moved.
                        RefreshCellButtons(previousCount);
                    }

                    // Listeners also hear about a Removed event, even when nothing else changed.
                    if (refreshButtons || previousPage != _finalPage || dataEvent == DataEvent.Removed)
                    {
                        // Fires whenever the cells were redrawn or the last page moved.
                        _onPageChange?.Invoke();
                    }

                    break;
                case PageAttribute:
                    int previousVisiblePage = _visiblePage;
                    // A value that is not an int becomes page 0. It is not checked against
                    // _finalPage.
                    _visiblePage = (value as int?).GetValueOrDefault();

                    // The first Page event redraws even if the value is unchanged (0 to 0), so
                    // that the bindings get created.
                    if (previousVisiblePage != _visiblePage || !_pageInitDone)
                    {
                        RefreshCellButtons();
                    }

                    _pageInitDone = true;
                    if (previousVisiblePage != _visiblePage)
                    {
                        _onPageChange?.Invoke();
                    }

                    break;
                case CellImageAttribute:
                    // Each per-cell event is routed to the slot that shows the item. Events for
                    // items off the current page find no slot and are dropped.
                    GetCellButtonElement(dataPath)?.SetImage(value as string);
                    break;
                case CellSelectedAttribute:
                    // A value that is not a bool counts as false, for this and the flags below.
                    GetCellButtonElement(dataPath)?.SetSelected((value as bool?) == true);
                    break;
                case CellEnabledAttribute:
                    GetCellButtonElement(dataPath)?.SetEnabled((value as bool?) == true);
                    break;
                case CellLoadingAttribute:
                    GetCellButtonElement(dataPath)?.SetLoading((value as bool?) == true);
                    break;
                case CellCornerImageEnabledAttribute:
                    GetCellButtonElement(dataPath)?.SetCornerImageEnabled((value as bool?) == true);
                    break;
                default:
                    base.OnDataEvent(dataEvent, panelID, bucketName, attribute, dataPath, contextId, value);
                    break;
            }
        }

        private CellButtonElement GetCellButtonElement(string dataPath)
        {
            // Example: with _startIndex at 12, an event for item 14 maps to offset 2, the third
            // button. Item 30 maps to offset 18, which is out of range, so the result is null.
            int arrayIndex = Utils.ExtractArrayIndex(dataPath, _arrayDataPathRoot);
            int offsetIndex = OffsetIndex(arrayIndex);
            return IsOffsetIndexInRange(offsetIndex) ? _cellButtonElements[offsetIndex] : null;
        }

        /// <summary>
        /// Binds one property of one item at root + index + key. Events come back through
        /// OnDataEvent under the given attribute. An empty or null key makes no binding.
        /// </summary>
        private void CreateAttributeBinding(int index, string key, string attribute)
        {
            if (string.IsNullOrEmpty(key))
            {
                return;
            }

            AttributeBinding attributeBinding = new AttributeBinding(
                Utils.CreateArrayDataPath(_arrayDataPathRoot, index, key),
                attribute,
                OnDataEvent,
                ElementID
            );
            
            _cellAttributeBindings.Add(attributeBinding);
        }

        /// <summary>
        /// Clears the cell before its bound values arrive. A disabled cell lies past the array's
        /// end and is also set empty. The index is stored so the selection listener writes to the
        /// right item.
        /// </summary>
        private void ResetCell(CellButtonElement cell, bool enabled, int dataPathIndex)
        {
            cell.SetImage(EmptyImage);
            cell.SetSelected(false);
            cell.SetEnabled(enabled);
            cell.SetCornerImageEnabled(false);
            
            if (!enabled)
            {
                //ensure the loading spinner is not displayed 
                cell.SetEmpty();
            }
            
            cell.SetDataPathIndex(dataPathIndex);
        }

        /// <summary>
        /// The default of -1 means no old count is known. Since -1 &lt;= i for every index, every
        /// cell that has an item is reset.
        /// </summary>
        private void RefreshCellButtons(int previousArrayCount = -1)
        {
            // The panel owns the temporary bindings, so nothing can be drawn without it.
            Panel_HomebrewMiniGame panel = UIManager.HomebrewManager.GetLoadedPanel(PanelRef);
            if (panel == null)
            {
                LogService.LogError("Homebrew cell grid cannot apply bindings without panel: " + PanelRef);
                return;
            }

            _cellAttributeBindings ??= new List<AttributeBinding>(_visibleCellsCount);

            int previousStartIndex = _startIndex;
            int previousEndIndex = _endIndex;

            // For example, page 1 with 12 cells gives _startIndex 12 and _endIndex 24. On the
            // first call both start at 0, so even page 0 counts as moved.
            _startIndex = _visiblePage * _visibleCellsCount;
            _endIndex = _startIndex + _visibleCellsCount;

            bool cleanBindings = false;
            
            // Only a moved range drops the old bindings and makes new ones. Otherwise the bindings
            // are kept, and only the cells that need it are reset.
            if ((previousStartIndex != _startIndex) || (previousEndIndex != _endIndex))
            {
                if (_cellAttributeBindings.Count != 0)
                {
                    panel.ReleaseTemporaryAttributeBinding(ElementID); 
                    _cellAttributeBindings.Clear();
                }
                cleanBindings = true;
            } 

            int cellButtonElementsIndex = 0;
            for (int i = _startIndex; i < _endIndex; i++)
            {
                if (cleanBindings)
                {
                    CreateAttributeBinding(i, _cellImageKey, CellImageAttribute);
                    CreateAttributeBinding(i, _cellSelectedKey, CellSelectedAttribute);
                    CreateAttributeBinding(i, _cellEnabledKey, CellEnabledAttribute);
                    CreateAttributeBinding(i, _cellLoadingKey, CellLoadingAttribute);
                    CreateAttributeBinding(i, _cellCornerImageEnabledKey, CellCornerImageEnabledAttribute);
                }

                // Slots past the last item are reset as disabled and empty, even on a page that is
                // only partly filled.
                if (i >= _arrayCount)
                {
                    ResetCell(_cellButtonElements[cellButtonElementsIndex], false, i);
                }
                else if(cleanBindings || previousArrayCount <= i)
                {
                    // Items on a newly shown page, or added since previousArrayCount, are reset as
                    // enabled. For example, when 20 becomes 22 on page 1, cells for items 20 and
                    // 21 are reset and items 12 to 19 are left as they are.
                    ResetCell(_cellButtonElements[cellButtonElementsIndex], true, i); 
                }
                
                cellButtonElementsIndex++;
            }

            // Called on every refresh, including when the existing bindings were kept.
            panel.AddTemporaryAttributeBindings(ElementID, _arrayDataPathRoot, _cellAttributeBindings);
        } 

        private int OffsetIndex(int index)
        {
            // Converts an array index to a slot. It is negative for items before the page and at
            // least the page size for items after it.
            return index - _startIndex;
        }
        
        private bool IsOffsetIndexInRange(int offsetIndex)
        {
            return 0 <= offsetIndex && offsetIndex < _cellButtonElements.Count;
        }

        public void NextPage()
        {
            // Stops at _finalPage. Page listeners are not called here.
            if (!IsNextPage())return;
            
            _visiblePage++;
            
            RefreshCellButtons();
            // Written to the bucket only when Page was bound by path and a bucket name is known.
            UpdateDataBucket(PageAttribute, _visiblePage);
        }

        public bool IsNextPage()
        {
            // True while a later page holds items.
            return _visiblePage < _finalPage;
        }

        public void PreviousPage()
        {
            // Stops at page 0. Like NextPage, it does not call the page listeners itself.
            if (!IsPreviousPage()) return;
            
            _visiblePage--;
            
            RefreshCellButtons();
            UpdateDataBucket(PageAttribute, _visiblePage);
        }

        public bool IsPreviousPage()
        {
            return 0 < _visiblePage;
        }
        
        /// <summary>
        /// Listeners run on a page change, on a redraw, when the last page moves, and on a Removed
        /// count event.
        /// </summary>
        public void AddPageChangeListener(System.Action onPageChange)
        {
            _onPageChange += onPageChange;
        }

        public void RemovePageChangeListener(System.Action onPageChange)
        {
            _onPageChange -= onPageChange;
        }

        private void UpdateDataBucket(string attribute, object value)
        {
            // Skips the write when there is no bucket name or the attribute was not path-bound,
            // for example a literal Page.
            if (_bucketName != null && _attributeDataPaths.TryGetValue(attribute, out string attributeDataPath))
            {
                UIManager.HomebrewManager.DataBucketController.GetBucket(_bucketName)?.AddOrReplace(attributeDataPath, value);
            }
        }

        private void UpdateCellDataBucket(string cellKey, int dataPathIndex, object value)
        {
            if (_bucketName != null)
            {
                DataBucket dataBucket = UIManager.HomebrewManager.DataBucketController.GetBucket(_bucketName);
                if (dataBucket != null)
                {
                    // The item's prefix for dataPathIndex, with the cell key appended, for example
                    // the selected flag of item 14.
                    string attributeDataPath = Utils.PrepareArrayDataPath(_arrayDataPathRoot, dataPathIndex) + cellKey;
                    dataBucket.AddOrReplace(attributeDataPath, value);
                }
            }
        }
    }
}
