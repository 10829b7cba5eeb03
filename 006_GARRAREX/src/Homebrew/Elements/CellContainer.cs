/*
 * Wraps a cell grid in a vertical layout and can add a row of previous and next buttons that page
 * through it. The incoming element data, minus the PagingSize and ShowPaging keys, is copied into
 * a CellGrid child, and the paging row is built as a horizontal layout holding two ImageButtons.
 * The container keeps references to the grid and both buttons. After each page move or grid
 * page-change event, it sets each button's interactability from the grid's IsPreviousPage and
 * IsNextPage. PopulateComponent then lays out MacroObjects vertically: the grid first, then the
 * paging row.
 */
using System;
using System.Collections.Generic;
using Cysharp.Text;
using Homebrew.Components;
using Homebrew.Core;

namespace Homebrew.Elements
{
    /// <summary>
    /// Empty SimpleLayout subtype passed to the base constructor as this element's component type;
    /// ResetComponent and PopulateComponent cast it back to SimpleLayout.
    /// </summary>
    public class CellContainerComponent : SimpleLayout
    {
    }
    
    public class CellContainerElement : AbstractHomebrewElement
    {
        private ImageButtonElement _prevButton;
        private ImageButtonElement _nextButton;
        private CellGridElement _grid;

        /// <summary>
        /// Width and height of each paging button, 100 by 100 unless PagingSize is given.
        /// </summary>
        private float[] _pagingSize = new[] { 100f, 100f };
        /// <summary>
        /// When false, no paging buttons are built and the grid gets no page-change listener.
        /// </summary>
        private bool _showPaging = true;

        public CellContainerElement(string elementID, string parentID, string panelRef, Dictionary<string, object> elementData) : base(elementID, typeof(CellContainerComponent), parentID, panelRef, elementData)
        {

        }

        private void OnDestroy()
        {
            // Null-conditional because _grid stays null if the grid container produced no
            // CellGridElement.
            _grid?.RemovePageChangeListener(OnPageChange);
        }

        protected override void ParseElementData(Dictionary<string, object> elementData)
        {
            // Both paging keys are removed so they are not copied into the grid's data; this
            // override calls SetupElementData directly instead of the base ParseElementData.
            if (elementData.ContainsKey("PagingSize"))
            {
                _pagingSize = HelperFunctions.ParseVectorData(elementData["PagingSize"]);
                elementData.Remove("PagingSize");
            }

            if (elementData.ContainsKey("ShowPaging"))
            {
                _showPaging = Convert.ToBoolean(elementData["ShowPaging"]);
                elementData.Remove("ShowPaging");
            }
            
            SetupElementData(elementData);
        }

        protected override void SetupElementData(Dictionary<string, object> elementData)
        {
            // Rebuilt on each call, so it holds only the grid container and, when paging is shown,
            // the paging row.
            MacroObjects = new List<HomebrewObjectData>();

            // Define a container. This is neater than just using on the root element as we can 
            // allow our images to load smoothly and is more future-proof if we want to add more things
            // down the line (E.g. a background element).
            var gridElementData = new Dictionary<string, object>
            {
                { "ID", ZString.Concat(ElementID, "_grid") },
                { "UseRefSize", false },
                { "Anchor", "StretchAll" },
                { "Components", new []
                    {
                        new Dictionary<string, object>(elementData)
                        {
                            // Need to overwrite the element type
                            ["ElementType"] = "CellGrid"
                        }
                    }
                }
            };

            // The grid's component entry is a shallow copy of elementData with ElementType forced
            // to CellGrid, so the grid receives every remaining key while the caller's dictionary
            // is left unchanged.
            var gridContainer = new HomebrewObjectData(gridElementData, PanelRef, ElementID);
            MacroObjects.Add(gridContainer);

            // Takes the first CellGridElement found; the page-change listener is added only when
            // paging is shown.
            foreach (var element in gridContainer.Elements)
            {
                if (element is not CellGridElement) continue;
                _grid = (CellGridElement) element;
                
                if (!_showPaging) break;
                
                _grid.AddPageChangeListener(OnPageChange);
                break;
            }

            if (!_showPaging) return;
            
            // Define 2 buttons that are connected to the grid class. Setup a container to align them horizontally
            // Prev button
            var prevID = ZString.Concat(ElementID, "_prev_btn");
            // Both buttons start with Enabled false and share the PagingSize dimensions; their
            // interactability is later set from the grid's paging state.
            var prevButtonElementData = new Dictionary<string, object>
            {
                { "ID", prevID },
                { "UseRefSize", false },
                { "Anchor", "StretchAll" },
                { "Width", _pagingSize[0] },
                { "Height", _pagingSize[1] },
                { "Components", new []
                    {
                        new Dictionary<string, object>
                        {
                            { "ElementType", "ImageButton" },
                            { "Type", "prev"},
                            { "Enabled", false }
                        }
                    }
                }
            };
            
            // Next button
            var nextID = ZString.Concat(ElementID, "_next_btn");
            var nextButtonElementData = new Dictionary<string, object>
            {
                { "ID", nextID },
                { "UseRefSize", false },
                { "Anchor", "StretchAll" },
                { "Width", _pagingSize[0] },
                { "Height", _pagingSize[1] },
                { "Components", new []
                    {
                        new Dictionary<string, object>
                        {
                            { "ElementType", "ImageButton" },
                            { "Type", "next"},
                            { "Enabled", false }
                        }
                    }
                }
            };
            
            // Paging element
            var pagingElementData = new Dictionary<string, object>
            {
                { "ID", ZString.Concat(ElementID, "_paging") },
                { "UseRefSize", false },
                { "Anchor", "StretchAll" },
                { "Components", new []
                    {
                        new Dictionary<string, object>
                        {
                            { "ElementType", "Layout" },
                            { "LayoutType", "Horizontal" },
                            { "Spacing", 5 }
                        }
                    }
                },
                { "Objects", new []
                    {
                        prevButtonElementData,
                        nextButtonElementData
                    }
                }
            };
            
            // The paging container's children are scanned for elements whose IDs match prevID and
            // nextID. A match that is not an ImageButtonElement is skipped, and once a button is
            // wired the break ends the scan of that child.
            var pagingContainer = new HomebrewObjectData(pagingElementData, PanelRef, ElementID);
            MacroObjects.Add(pagingContainer);

            foreach (var objData in pagingContainer.Children)
            {
                foreach (var element in objData.Elements)
                {
                    if (element.ElementID == prevID)
                    {
                        if (element is not ImageButtonElement)
                        {
                            continue;
                        }
                        
                        _prevButton = (ImageButtonElement) element;
                        _prevButton.AddButtonSelectedListener(PreviousPage);
                        _prevButton.AllowNotifyAction(false);   // We dont want to mess with the button state
                        break;
                    }

                    if (element.ElementID == nextID)
                    {
                        if (element is not ImageButtonElement)
                        {
                            continue;
                        }
                        
                        _nextButton = (ImageButtonElement) element;
                        _nextButton.AddButtonSelectedListener(NextPage);
                        _nextButton.AllowNotifyAction(false);   // We dont want to mess with the button state
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Moves the grid back one page, then sets each button's interactability from whether the
        /// grid reports a previous or next page.
        /// </summary>
        private void PreviousPage()
        {
            _grid.PreviousPage();
            _prevButton.ButtonInteractable(_grid.IsPreviousPage());
            _nextButton.ButtonInteractable(_grid.IsNextPage());
        }

        /// <summary>
        /// Same as PreviousPage, moving forward one page.
        /// </summary>
        private void NextPage()
        {
            _grid.NextPage();
            _prevButton.ButtonInteractable(_grid.IsPreviousPage());
            _nextButton.ButtonInteractable(_grid.IsNextPage());
        }

        /// <summary>
        /// Refreshes both buttons when the grid reports a page change without moving the page
        /// itself; it is registered only when paging is shown.
        /// </summary>
        private void OnPageChange()
        {
            _prevButton.ButtonInteractable(_grid.IsPreviousPage());
            _nextButton.ButtonInteractable(_grid.IsNextPage());
        }

        public override void ResetComponent(object componentObject)
        {
            // Casts to SimpleLayout, the base of CellContainerComponent, and resets it.
            var simpleLayout = (SimpleLayout)componentObject;
            simpleLayout.Reset();
        }

        /// <summary>
        /// With an empty override, SetActive calls on this element change nothing.
        /// </summary>
        public override void SetActive(bool active)
        {
            // intentionally left blank
        }

        public override object PopulateComponent(object componentObject)
        {
            var simpleLayout = (SimpleLayout)componentObject;
            
            // Vertical and stretch-all, so the children stack in MacroObjects order, with the grid
            // above the paging row.
            var layoutConfig = new SimpleLayoutConfig(GARRAREX.UI.Experimental.GARRAREXLayoutGroup.eLayoutType.Vertical, AnchorPresets.StretchAll, 0f, MacroObjects);
            simpleLayout.SetupHomebrewData(layoutConfig);
            
            return simpleLayout;
        }
    }
}
