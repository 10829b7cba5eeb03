/*
 * Drives a scroll list whose cells are cloned from panel templates and bound to array entries in a
 * data bucket. SetupHomebrewValues copies layout settings from a scroll-list element and
 * initializes the list. SetCellData then reads each item's Type from the bucket, reloads the list
 * and rebinds. CreateCellPrefab clones a template per Type through the template mapping and
 * records the clone under a prefixed cell ID. ScrollCellRefresh binds each refreshed cell to its
 * item path as temporary panel bindings, which the next SetCellData releases. On each
 * scroll-to-index, extra panel elements, snap buttons and the page indicator follow the current
 * index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BestHTTP;
using Cinemachine.Utility;
using Cysharp.Text;
using Homebrew.Core;
using Homebrew.Data;
using Homebrew.Elements;
using JetBrains.Annotations;
using GARRAREX;
using static GARRAREX.Services;
using GARRAREX.UI.Components;
using GARRAREX.UI.Framework.Scroller;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using WebSocketSharp;
using Object = UnityEngine.Object;

namespace Homebrew.Components
{
    public class HomebrewScroller : GARRAREXScrollListController
    {
        /// <summary>
        /// Created in Awake and cleared in SetupHomebrewValues.
        /// </summary>
        private IHomebrewStateCache                             _cachedState;
        /// <summary>
        /// ID of the loaded panel that every lookup in this class goes through. When it is empty,
        /// cell bindings are refused.
        /// </summary>
        [FormerlySerializedAs("PanelRef")] public string panelRef = "";
        /// <summary>
        /// Cell IDs whose temporary bindings are registered on the panel, kept so SetCellData can
        /// release them before rebinding.
        /// </summary>
        private readonly List<string>                           _tempAttributeBindingIDs   = new List<string>();
        /// <summary>
        /// Cloned cell objects keyed by prefixed cell ID. CreateCellPrefab writes the entries and
        /// ApplyCellAttributeBindings reads them.
        /// </summary>
        private readonly Dictionary<string, HomebrewGameObject> _cellHomebrewGameObjects   = new Dictionary<string, HomebrewGameObject>();
        /// <summary>
        /// Maps prefab type (an item's Type value) to template ID.
        /// </summary>
        private Dictionary<string, string>                      _templateMapping           = new Dictionary<string, string>();
        private GARRAREXButton                                      _leftSnapButton;
        private GARRAREXButton                                      _rightSnapButton;
        private GARRAREXScrollPageIndicator                         _scrollPageIndicator;
        /// <summary>
        /// Panel element IDs that live outside the cells but are bound to the current item's path.
        /// They come from the element's ExtraBindings.
        /// </summary>
        private List<string>                                    _nonScrollerElements;
        /// <summary>
        /// The array data path with its trailing '#' removed, for example "Items/". Item paths are
        /// built by appending the index.
        /// </summary>
        private string                                          _arrayRootDataPath;

        public string PageIndicator
        {
            set
            {
                // Expects a brace-wrapped list of key=value pairs. For example,
                // "{SelectionRoot=Dots, Selected=on}" becomes SelectionRoot→Dots and Selected→on
                // after trimming.
                string     information = value.Replace("{", "").Replace("}", "");

                Dictionary<string, string> bindingValues = new Dictionary<string, string>();
                foreach (string[] mapping in information.Split(',').Select(s => s.Split('=')))
                {
                    bindingValues.Add(mapping[0].Trim(), mapping[1].Trim());
                }

                if (bindingValues.Count > 0)
                {
                    var pageData = new PagingData();

                    // SelectionRoot names a GameObject in the panel, and its transform is where
                    // the indicator component is added.
                    if (bindingValues.ContainsKey("SelectionRoot"))
                    {
                        var transform = UIManager.HomebrewManager.GetLoadedPanel(panelRef).References.GetElementOfType<UnityEngine.GameObject>(bindingValues["SelectionRoot"]);
                        pageData.RootTransform = transform.transform;
                    }

                    if (bindingValues.ContainsKey("TemplateSelection"))
                    {
                        var transform = UIManager.HomebrewManager.GetLoadedPanel(panelRef).References.GetElementOfType<GARRAREXImage>(bindingValues["TemplateSelection"]);
                        pageData.TemplateIndicator = transform;
                    }

                    if (bindingValues.ContainsKey("Selected"))
                    {
                        pageData.SelectedImage = bindingValues["Selected"];
                    }
                    
                    if (bindingValues.ContainsKey("Default"))
                    {
                        pageData.DefaultImage = bindingValues["Default"];
                    }
                    
                    // Without SelectionRoot no indicator is created, because SetupPagingIndicator
                    // acts only when RootTransform is set.
                    SetupPagingIndicator(pageData);
                }
            }
        }
        public string SnapRightButton
        {
            set
            {
                // Both snap setters resolve the button by element ID in the loaded panel and skip
                // IDs that resolve to nothing.
                GARRAREXButton button = UIManager.HomebrewManager.GetLoadedPanel(panelRef).References.GetElementOfType<GARRAREXButton>(value);
                if (button != null)
                    SetSnapButton(button, false);
            }
        }
        public string SnapLeftButton
        {
            set
            {
                GARRAREXButton button = UIManager.HomebrewManager.GetLoadedPanel(panelRef).References.GetElementOfType<GARRAREXButton>(value);
                if (button != null)
                    SetSnapButton(button, true);
            }
        }

        public string CellMapping
        {
            set
            {
                LogService.Log("Setting Cell Mapping");
                _templateMapping.Clear();
                // Parses input like "{ card = CardTemplate, ad = AdTemplate }". Splitting on ','
                // and '=' gives pieces such as "{ card " and " CardTemplate", and stripping the
                // braces and every space yields card→CardTemplate. Pieces that do not split into
                // exactly two parts are skipped.
                string[] bindings = value.Split(',');
                foreach (string mapping in bindings)
                {
                    string[] stringMap = mapping.Split('=');
                    if (stringMap.Length == 2)
                    {
                        stringMap[0] = stringMap[0].Replace("{ ", "").Replace(" ", "");
                        stringMap[1] = stringMap[1].Replace(" }", "").Replace(" ", "");
                        
                        LogService.Log("Adding Cell mapping " + stringMap[0] + " - " + stringMap[1]);
                        _templateMapping.Add(stringMap[0], stringMap[1]);
                    }
                }
            }
        }
        /// <summary>
        /// These overrides store values in base-class fields, except DragEnabled, which reads and
        /// writes the scroll view controller.
        /// </summary>
        public override float MaxSpacing { get => m_MaxSpacing; set => m_MaxSpacing = value; }
        public override float MinSpacing { get => m_MinSpacing; set => m_MinSpacing = value; }
        public override float OverrideCellWidth { get => m_OverrideCellWidth; set => m_OverrideCellWidth = value; }
        public override float OverrideCellHeight { get => m_OverrideCellHeight; set => m_OverrideCellHeight = value; }
        public override int CellLimit { get => m_CellLimit; set => m_CellLimit = value; }
        public override bool AllowMixedPrefabs { get => m_AllowMixedHandlerPrefabs; set => m_AllowMixedHandlerPrefabs = value; }
        public override GARRAREXScrollListController.HandlerAnchor Anchor { get => m_Anchor; set => m_Anchor = value; }
        public override float SnapTweenTime { get => m_SnapTweenTime; set => m_SnapTweenTime = value; }
        public override GARRAREXScrollListController.ScrollOrientation ScrollDirection { get => m_ScrollDirection; set => m_ScrollDirection = value; }
        public override float Spacing { get => m_Spacing; set => m_Spacing = value; }
        public override bool DragEnabled { get => m_ScrollViewController.DragEnabled; set => m_ScrollViewController.DragEnabled = value; }
        public override bool Snap { get => m_Snapping; set => m_Snapping = value; }
        public override float SnapThreshold { get => m_SnapThreshold; set => m_SnapThreshold = value; }
        public override bool UsePrefabSize { get => m_UsePrefabSize; set => m_UsePrefabSize = value; }
        public override bool DisableScrollWhenFit { get => m_DisableWhenFit; set => m_DisableWhenFit = value; }
        public override string ContentPivot { get => m_ContentPivot; set => m_ContentPivot = value; }
        
        public void SetCellData(string panelID, string bucketName, string dataPath, int count)
        {
            var bucket = UIManager.HomebrewManager.DataBucketController.GetBucket(bucketName);
            var panel  = UIManager.HomebrewManager.GetLoadedPanel(panelRef);

            if (panel == null)
            {
                LogService.LogError(ZString.Format("Homebrew scroller '{0}' cannot find panel '{1}'", dataPath, panelRef));
                return;
            } 
            
            if (bucket == null)
            {
                LogService.LogError(ZString.Format("Homebrew scroller '{0}' cannot find data bucket '{1}'", dataPath, bucketName));
                return;
            }

            // Only array paths ending in '#' are accepted, because the '#' is where the item index
            // goes.
            if (!dataPath.EndsWith("#"))
            {
                LogService.LogError(ZString.Format("Homebrew scroller '{0}' expects an array data path", dataPath));
                return;
            }

            // For example, "Items/#" becomes "Items/", so item 2 reads its type from
            // "Items/2/Type".
            _arrayRootDataPath = dataPath.Remove(dataPath.Length - 1);
            //Remove any previous binding so that we don't have stale bindings being applied on recycle
            panel.ReleaseTemporaryAttributeBindings(_tempAttributeBindingIDs);
            _tempAttributeBindingIDs.Clear();

            // One data item is created per index. Items with no Type in the bucket get "default",
            // which must also have an entry in the template mapping for CreateCellPrefab to build
            // a cell.
            var cellCount = new List<HomebrewScrollData>(count);
            for (int i = 0; i < count; i++)
            {
                var itemPath = _arrayRootDataPath + i;
                
                bucket.FindValidEntry<string>(itemPath + "/Type", out var valueType);

                if (valueType == null)
                {
                    valueType = "default";
                }
                
                cellCount.Add(new HomebrewScrollData(valueType ) { });
            }
            ReloadData(cellCount, true, -1, true, 0, cellCount.Count, 0f);
            // After the reload, the page indicator's count and the index-dependent elements are
            // brought in line with the view's current cell index.
            m_ScrollViewController.RefreshView = true;
            if (_scrollPageIndicator != null)
                _scrollPageIndicator.SetCount(cellCount.Count);
            var currentIndex = m_ScrollViewController.CurrentCellIndex;
            RebindNonScrollerElements(currentIndex);
            UpdateSnapButtons(currentIndex);
            UpdatePageIndicator(currentIndex);
        }

        private void ApplyCellAttributeBindings(string scrollCellID, string cellRootDataPath)
        {
            if (string.IsNullOrEmpty(panelRef))
            {
                LogService.LogError("Homebrew scroller cannot apply cell attribute bindings without panel reference");
                return;
            }

            var panel = UIManager.HomebrewManager.GetLoadedPanel(panelRef);

            if (panel == null) 
            {
                LogService.LogError("Homebrew scroller cannot apply cell attribute bindings without panel: " + panelRef);
                return;
            }


            // The clone's bindings are gathered and pointed at the item's path, then registered on
            // the panel under the cell ID. The ID is recorded once, so a later SetCellData can
            // release it.
            if (_cellHomebrewGameObjects.TryGetValue(scrollCellID, out var cellRootObject))
            {
                var cellAttributeBindings = cellRootObject.GatherAttributeBindings(null);
                AttributeBinding.RebindAll(cellAttributeBindings, cellRootDataPath);

                panel.AddTemporaryAttributeBindings(scrollCellID, cellRootDataPath, cellAttributeBindings);
                if (!_tempAttributeBindingIDs.Contains(scrollCellID))
                    _tempAttributeBindingIDs.Add(scrollCellID);
            }
            else
            {
                LogService.LogWarning(ZString.Format("Homebrew scroller failed to find scroll cell '{0}' for '{1}'. This is expected if the cell is not yet in view.", scrollCellID, cellRootDataPath));
            }
        }
        
        private void RebindNonScrollerElements(int index)
        {
            // This guard runs only when there are extra elements. With none, the loop below has
            // nothing to bind.
            if (_nonScrollerElements.Count > 0)
            {
                if (WebSocketSharp.Ext.IsNullOrEmpty(panelRef) || string.IsNullOrEmpty(_arrayRootDataPath))
                {
                    LogService.LogError("Homebrew scroller cannot rebind non-scroller elements without panel reference and root data path");
                    return;
                }
            }
            
            var panel = UIManager.HomebrewManager.GetLoadedPanel(panelRef);
            if (panel == null)
                return;

            // For example, root "Items/" with index 3 binds every extra element to "Items/3".
            var cellDataPath = _arrayRootDataPath + index;

            foreach (string elementID in _nonScrollerElements)
            {
                panel.Bind(elementID, cellDataPath);
            }
        }

        public void SetupHomebrewValues(GARRAREXScrollListV2Element element, Dictionary<string, string> templateMapping)
        {
            // _cachedState is created in Awake, so this method must run after Awake.
            _cachedState.Clear();
            Snap = element.Snapping;
            Spacing = element.Spacing;
            DragEnabled = element.DragEnabled;
            Anchor = element.HandlerAnchor;
            AnimateData = element.AnimateCells;
            ContentPadding = element.ContentPadding;
            CellLimit = element.CellLimit;
            UsePrefabSize = element.UsePrefabSize;
            MaxSpacing = element.MaxSpacing;
            MinSpacing = element.MinSpacing;
            AllowMixedPrefabs = element.AllowMixedHandlerPrefabs;
            OverrideCellWidth = element.OverrideCellWidth;
            OverrideCellHeight = element.OverrideCellHeight;
            _nonScrollerElements = element.ExtraBindings;
            ContentPivot = element.ContentPivot;
            ScrollDirection = element.m_ScrollDirection;
            // The dictionary reference is replaced outright, so the mapping passed in is shared
            // with the caller, not copied.
            _templateMapping = templateMapping;
            
            Initialize();
            
            // This handler keeps the extra bindings, snap buttons and page indicator in step with
            // scrolling. OnDestroy detaches it.
            m_ScrollViewController.OnScrolledToIndex   += OnScrolledToIndex;
        }
        
        protected override void Awake()
        {
            _cachedState = new HomebrewCachedStateHandler();
            // The hierarchy is built only when neither is assigned. It is a Viewport child (reused
            // by name or created) with a RectMask2D stretched over this object, plus a Content
            // child under it. This all happens before base.Awake runs.
            if (ViewPort == null && Content == null)
            {
                var viewport = transform.Find("Viewport");
                var mask = viewport != null ? viewport.gameObject : new GameObject("Viewport", typeof(RectTransform));
                mask.transform.SetParent(gameObject.transform);
                mask.AddComponent<RectMask2D>();
                (mask.transform as RectTransform).SetAnchor(AnchorPresets.StretchAll, false, 0f, 0f);

                ViewPort = mask.transform as RectTransform;
                var content = transform.Find("Content");
                var contentView = content != null ? content.gameObject : new GameObject("Content", typeof(RectTransform));
                contentView.transform.SetParent(mask.transform);

                Content = contentView.transform as RectTransform;
            }

            base.Awake();
        }

        /// <summary>
        /// Returns null when prefabID is empty or has no mapping. The cloned template must carry an
        /// GARRAREXAbstractScrollCell component.
        /// </summary>
        protected override GARRAREXAbstractScrollCell CreateCellPrefab(string prefabID, string cellId)
        {
            if (string.IsNullOrEmpty(prefabID))
            {
                LogService.LogError("Homebrew scroller attempted to create cell prefab with no prefab ID on cell id: " + cellId);
                return null;
            }
            
            if (!_templateMapping.ContainsKey(prefabID))
            {
                LogService.LogError(ZString.Format("Homebrew scroller attempted to create cell prefab but cannot find mapping '{0}': {1}", prefabID, cellId));
                return null;
            }
            // The prefixed ID becomes the cell's CellID and is also the key
            // ApplyCellAttributeBindings uses to find this clone.
            string panelCellIdentifier = Utils.CreateScrollerCellPrefix(cellId);
            var homebrewObject = PanelCreator.CloneTemplateObject(gameObject, _templateMapping[prefabID], panelCellIdentifier, panelRef);
            homebrewObject.m_GameObject.AddComponent<GARRAREXCellAnimator>();

            _cellHomebrewGameObjects[panelCellIdentifier] = homebrewObject;
            var cell = homebrewObject.m_GameObject.GetComponent<GARRAREXAbstractScrollCell>();
            cell.CellID           = panelCellIdentifier;
            // CellIdentifier keeps the prefab type, while CellID is the per-clone ID.
            cell.CellIdentifier   = prefabID;
            return cell;
        }
        protected override UnityEngine.Vector2 FindPrefabSize(string cellID)
        {
            // The argument is looked up as a prefab type, and unmapped types fall back to the base
            // size.
            if (_templateMapping.TryGetValue(cellID, out var templateID))
            {
                return Utils.CellSizeFromTemplateID(templateID);
            }

            return base.FindPrefabSize(cellID);
        }
        public void SetSnapButton(GARRAREXButton button, bool leftSide)
        {
            // Each press asks the scroll view to move to the neighbouring page on the button's
            // side.
            button.OnButtonPressAction(()=>
            {
                OnSnapScrollButton(leftSide);
            });

            if (leftSide)
                _leftSnapButton = button;
            else
                _rightSnapButton = button;
        }
        public void OnSnapScrollButton(bool leftButton)
        {
            m_ScrollViewController.ScrollToNeighbourPage(leftButton, false, 0.25f, 0f);
        }
        
        void OnScrolledToIndex(int index)
        {
            RebindNonScrollerElements(index);
            UpdateSnapButtons(index);
            UpdatePageIndicator(index);
        }
        
        void UpdateSnapButtons(int       currentIndex)
        {
            // For example, with five view offsets, index 0 hides the left button and index 4 hides
            // the right one. The null-conditional skips any button that was never assigned.
            _leftSnapButton?.gameObject.SetActive(currentIndex > 0);
            _rightSnapButton?.gameObject.SetActive(currentIndex < m_ScrollViewController.ScrollController.ViewOffsets.Count - 1);
        }
        
        void UpdatePageIndicator(int currentIndex)
        {
            _scrollPageIndicator?.SetIndicator(currentIndex);
        }
        
        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Detaches the handler that SetupHomebrewValues attached.
            m_ScrollViewController.OnScrolledToIndex -= OnScrolledToIndex;
        }
        

        public override void ScrollCellRefresh(GARRAREXHandlerCell activeHandlerCell)
        {
            base.ScrollCellRefresh(activeHandlerCell);

            // Recycled handler cells are skipped. Other cells are rebound to the root path plus
            // their DataIndex, for example "Items/" with 4 gives "Items/4".
            if (activeHandlerCell.CurrentState != GARRAREXHandlerCell.HandlerCellState.Recycled)
            {
                switch(activeHandlerCell.m_Cell)
                {
                    case GARRAREXAbstractScrollCell typedCell:
                        var scrollCellID = typedCell.CellID;
                        var dataPathOfScrollCell = _arrayRootDataPath + typedCell.DataIndex;
                        ApplyCellAttributeBindings(scrollCellID, dataPathOfScrollCell);
                    
                        break;
                }
            }
        }

        public void AddStickyHeader(GARRAREXAbstractScrollCell cell)
        {
            // Both sticky-header helpers forward the cell's ParentHandler to the base overloads.
            AddStickyHeader(cell.ParentHandler);
        }

        public void RemoveStickyHeader(GARRAREXAbstractScrollCell cell)
        {
            RemoveStickyHeader(cell.ParentHandler);
        }

        public void SetupScrollBar(Scrollbar scrollBar)
        {
            Scrollbar = scrollBar;
        }
        
        public void SetupPagingIndicator(PagingData pageData)
        {
            // Without a RootTransform no indicator component is added, and _scrollPageIndicator
            // keeps its previous value.
            if (pageData.RootTransform != null)
            {
                _scrollPageIndicator = pageData.RootTransform.gameObject.AddComponent<GARRAREXScrollPageIndicator>();
                _scrollPageIndicator.Setup(pageData);
            }
        }

    }
}
