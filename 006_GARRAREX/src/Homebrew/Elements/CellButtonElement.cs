/*
 * Builds a selectable grid cell button from four image children: background, main image, border
 * and corner image. Their colours, paths and sizes come from element data keys that Init reads and
 * removes before the base class parses what is left. Init runs inside ParseElementData, so the
 * four child fields are only set after parsing, and every colour setter afterwards writes straight
 * to them. Border colour follows Selected and Interactable, and background colour follows
 * Interactable. A click toggles Selected through the OnButtonSelected hook wired in the
 * constructor, while Selected and Loading data events drive selection and the main image's
 * spinner, with _loading guarding against repeated toggles.
 */
using System;
using System.Collections.Generic;
using Homebrew.Components;
using Homebrew.Core;
using Homebrew.Data;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace Homebrew.Elements
{
    public class CellButtonElement : AbstractMacroButtonElement
    {
        /// <summary>
        /// Set from element data in SetupElementData, from Selected data events and by SetSelected;
        /// Init reads it once to choose the starting border colour.
        /// </summary>
        public bool Selected { get; private set; }

        /// <summary>
        /// Each child is created by Init through ImageObject and stays null until ParseElementData
        /// has run, so the public setters below must not be called before parsing.
        /// </summary>
        private GARRAREXImageElement _childBackgroundImageElement;
        private GARRAREXImageElement _childImageElement;
        private GARRAREXImageElement _childBorderImageElement;
        private GARRAREXImageElement _childCornerImageElement;
        
        #region Colours

        /// <summary>
        /// Default colours; each may be replaced in Init by its element data key:
        /// EnabledBackground, DisabledBackground, SelectBorder, DeselectBorder, DisabledBorder or
        /// EmptyBorder.
        /// </summary>
        private Color _standardBackground = ColorExtension.FromHexString("#1E2C55");
        private Color _disabledBackground = ColorExtension.FromHexString("#1D1E3C");
        
        /// <summary>
        /// True from SetLoading(true) until the image finishes loading or SetLoading(false) is
        /// called; it turns repeated SetLoading calls with the same value into no-ops.
        /// </summary>
        private bool _loading = false;

        private Color _selectedBorder = ColorExtension.FromHexString("#00FF97");
        private Color _deselectedBorder = ColorExtension.FromHexString("#284075");
        private Color _disabledBorder = ColorExtension.FromHexString("#25366954");
        private Color _emptyBorder = ColorExtension.FromHexString("#25366954");

        #endregion

        public CellButtonElement(string elementID, string parentID, string panelRef, Dictionary<string, object> elementData) : base(elementID, parentID, panelRef, elementData)
        {
            // Clicks reach ButtonSelected through this event, which flips Selected.
            OnButtonSelected += ButtonSelected;
        }

        protected override void ParseElementData(Dictionary<string, object> elementData)
        {
            // A fresh MacroObjects list is set before Init builds the child images, and Init runs
            // before base.ParseElementData so the keys it removes never reach the base parser.
            MacroObjects = new List<HomebrewObjectData>();
            Init(elementData);
            
            base.ParseElementData(elementData);
        }
        
        protected override void SetupElementData(Dictionary<string, object> elementData)
        {
            // Selected is read only when the key exists and ValidDataPath(value, true, true)
            // returns false; Convert.ToBoolean accepts either a bool or a string such as "True".
            if (elementData.ContainsKey("Selected") && !Homebrew.Core.Utils.ValidDataPath(elementData["Selected"], true, true))
            {
                Selected = Convert.ToBoolean(elementData["Selected"]);
            }
            
            base.SetupElementData(elementData);
        }

        private void Init(IDictionary<string, object> elementData)
        {
            // Each colour key is parsed with ParseColorData and then removed so later parsing does
            // not see it; a non-string value reaches ParseColorData as null.
            if (elementData.ContainsKey("EnabledBackground"))
            {
                var color = elementData["EnabledBackground"] as string;
                _standardBackground = HelperFunctions.ParseColorData(color);
                elementData.Remove("EnabledBackground");
            }
            
            if (elementData.ContainsKey("DisabledBackground"))
            {
                var color = elementData["DisabledBackground"] as string;
                _disabledBackground = HelperFunctions.ParseColorData(color);
                elementData.Remove("DisabledBackground");
            }
            
            if (elementData.ContainsKey("SelectBorder"))
            {
                var color = elementData["SelectBorder"] as string;
                _selectedBorder = HelperFunctions.ParseColorData(color);
                elementData.Remove("SelectBorder");
            }
            
            if (elementData.ContainsKey("DeselectBorder"))
            {
                var color = elementData["DeselectBorder"] as string;
                _deselectedBorder = HelperFunctions.ParseColorData(color);
                elementData.Remove("DeselectBorder");
            }
            
            if (elementData.ContainsKey("DisabledBorder"))
            {
                var color = elementData["DisabledBorder"] as string;
                _disabledBorder = HelperFunctions.ParseColorData(color);
                elementData.Remove("DisabledBorder");
            }
            
            if (elementData.ContainsKey("EmptyBorder"))
            {
                var color = elementData["EmptyBorder"] as string;
                _emptyBorder = HelperFunctions.ParseColorData(color);
                elementData.Remove("EmptyBorder");
            }
            
            // The background always starts with the standard colour; ToggleColours switches it to
            // the disabled colour once ButtonInteractable is called.
            _childBackgroundImageElement = ImageObject("Common/roundcorner_30pt", _standardBackground.ToHexString(), null, true, false,
                null, null, "bkg");

            // Both image paths default to Common/empty; a non-string ImagePath or CornerImagePath
            // value becomes null.
            var childImagePath = "Common/empty";
            if (elementData.ContainsKey("ImagePath"))
            {
                childImagePath = elementData["ImagePath"] as string;
                elementData.Remove("ImagePath");
            }

            // The spinner is on by default, but once the key is present only a boxed bool true
            // keeps it, so the string "true" turns it off.
            var showSpinner = true;
            if (elementData.ContainsKey("ShowSpinner"))
            {
                showSpinner = (elementData["ShowSpinner"] as bool?) == true;
                elementData.Remove("ShowSpinner");
            }

            var cornerImagePath = "Common/empty";
            if (elementData.ContainsKey("CornerImagePath"))
            {
                cornerImagePath = elementData["CornerImagePath"] as string;
                elementData.Remove("CornerImagePath");
            }
            
            string cornerImageOffset = null;
            if (elementData.ContainsKey("CornerImageOffset"))
            {
                cornerImageOffset = elementData["CornerImageOffset"] as string;
                elementData.Remove("CornerImageOffset");
            }
            
            // Width starts as the literal "20%" with the percentage flag off, so without
            // CornerImageWidth it is never rescaled by CellSize. A percentage input parsed as 30
            // becomes 0.3 with the flag set; any other dimension type rewrites the string as the
            // bare parsed number.
            var cornerImageWidth = "20%";
            var cornerImageWidthValue = 0.2f; // Values are percentage by default with is calculated on create
            var cornerWidthIsPercentage = false;
            if (elementData.ContainsKey("CornerImageWidth"))
            {
                cornerImageWidth = elementData["CornerImageWidth"] as string;
                HelperFunctions.ParseDimensionData(cornerImageWidth, out var cornerWidthDimension, out var cornerWidthValue);
                cornerImageWidthValue = cornerWidthValue;
                if (cornerWidthDimension == DimensionType.Percentage)
                {
                    cornerImageWidthValue = cornerWidthValue * 0.01f;
                    cornerWidthIsPercentage = true;
                }
                else
                {
                    cornerImageWidth = Convert.ToString(cornerImageWidthValue);
                }
                elementData.Remove("CornerImageWidth");
            }
            
            // Height follows the same rules as the corner width above.
            var cornerImageHeight = "20%";
            var cornerImageHeightValue = 0.2f;  // Values are percentage by default with is calculated on create
            var cornerHeightIsPercentage = false;
            if (elementData.ContainsKey("CornerImageHeight"))
            {
                cornerImageHeight = elementData["CornerImageHeight"] as string;
                HelperFunctions.ParseDimensionData(cornerImageHeight, out var cornerHeightDimension, out var cornerHeightValue);
                cornerImageHeightValue = cornerHeightValue;
                if (cornerHeightDimension == DimensionType.Percentage)
                {
                    cornerImageHeightValue = cornerHeightValue * 0.01f;
                    cornerHeightIsPercentage = true;
                }
                else
                {
                    cornerImageHeight = Convert.ToString(cornerImageHeightValue);
                }
                elementData.Remove("CornerImageHeight");
            }

            var childImageWidth = "85%";
            var childImageHeight = "85%";    // We always want this to be slightly smaller than the background child
            // With CellSize the main image becomes 85% of the cell in absolute units, e.g.
            // CellSize [200, 100] gives about 170 by 85, and flagged corner sizes scale the same
            // way, so 30% of width 200 gives about 60. Without CellSize the main image keeps the
            // "85%" strings.
            if (elementData.TryGetValue("CellSize", out var cellSizeObj))
            {
                var cellSize = HelperFunctions.ParseVectorData(cellSizeObj);
                childImageWidth = Convert.ToString(cellSize[0] * 0.85);
                childImageHeight = Convert.ToString(cellSize[1] * 0.85);

                if (cornerWidthIsPercentage)
                {
                    cornerImageWidth = Convert.ToString(cellSize[0]*cornerImageWidthValue);
                }
                
                if (cornerHeightIsPercentage)
                {
                    cornerImageHeight = Convert.ToString(cellSize[1]*cornerImageHeightValue);
                }
            }
            
            _childImageElement = ImageObject(childImagePath, null, null, false,
                showSpinner, childImageWidth, childImageHeight, "main");

            // Uses Selected as it stands at the moment Init runs.
            var borderColor = Selected ? _selectedBorder : _deselectedBorder;
            _childBorderImageElement = ImageObject("Common/roundcorner_30pt_edge", borderColor.ToHexString(), null, false,
                false, null, null, "border");

            // CornerImageOffset stays null when the key is absent.
            _childCornerImageElement = ImageObject(cornerImagePath, null, null, false, false, cornerImageWidth,
                cornerImageHeight, "corner", null, cornerImageOffset);
        }

        protected override void OnDataEvent(DataEvent dataEvent, string panelID, string bucketName, string attribute,
            string dataPath, string contextId, object value)
        {
            // Only a boxed bool true counts as true for Selected and Loading; null, the string
            // "true" or any other value is treated as false. Other attributes go to the base
            // handler.
            switch (attribute)
            {
                case "Selected":
                {
                    var selected = value is true;
                    Selected = selected;
                    SetSelected(Selected);
                    break;
                }
                
                case "Loading":
                {
                    var loading = value is true;
                    SetLoading(loading);
                    break;
                }
                
                default:
                    base.OnDataEvent(dataEvent, panelID, bucketName, attribute, dataPath, contextId, value);
                    break;
            }
        }

        /// <summary>
        /// Runs after every interactability change. Disabled wins here, so a selected but
        /// non-interactable cell gets the disabled border, unlike SetSelected, where selection
        /// wins.
        /// </summary>
        private void ToggleColours()
        {
            // Background
            var backgroundColor = Interactable ? _standardBackground : _disabledBackground;
            _childBackgroundImageElement.SetColour(backgroundColor);

            // Border
            var standardBorder = Selected ? _selectedBorder : _deselectedBorder;
            var borderColour = Interactable ? standardBorder : _disabledBorder;
            _childBorderImageElement.SetColour(borderColour);
        }

        public void SetEmpty()
        {
            // Only the border changes, and the next ToggleColours or SetSelected call overwrites
            // it.
            _childBorderImageElement.SetColour(_emptyBorder);
        }

        public void SetImage(string imageURL)
        {
            // OnImageLoaded runs when the load completes and clears the spinner and _loading.
            _childImageElement.SetImage(imageURL, OnImageLoaded, true);
        }

        public void SetSelected(bool selected)
        {
            Selected = selected;
            // Priority is selected, then deselected when interactable, then disabled, so a
            // selected cell keeps the selected border even when it is not interactable.
            _childBorderImageElement.SetColour(Selected ? _selectedBorder : (Interactable ? _deselectedBorder : _disabledBorder));
        }

        public void SetEnabled(bool enabled)
        {
            ButtonInteractable(enabled);
        }

        public override void ButtonInteractable(bool active)
        {
            // ToggleColours runs after the base call so the colours are picked from Interactable
            // as the base left it.
            base.ButtonInteractable(active);

            ToggleColours();
        }

        private void ButtonSelected()
        {
            // Flips the selection; both branches go through SetSelected so the border colour is
            // updated with it.
            if (Selected)
            {
                SetSelected(false);
            }
            else
            {
                SetSelected(true);
            }
        }

        public void SetCornerImageEnabled(bool enabled)
        {
            _childCornerImageElement.SetActive(enabled);
        }

        private void OnImageLoaded()
        {
            _childImageElement.SetLoading(false);
            // Resetting the flag lets a later SetLoading(true) blank the image and show the
            // spinner again.
            _loading = false;
        }

        public void SetLoading(bool loading)
        {
            // Entering loading blanks the main image to Common/empty with no callback and shows
            // its spinner; leaving it only hides the spinner and keeps the current image. A call
            // matching the current _loading state does nothing.
            if (loading && !_loading)
            {
                _loading = true;
                _childImageElement.SetImage("Common/empty", null, true);
                _childImageElement.SetLoading(true);
                
            }
            else if(!loading && _loading)
            {
                _loading = false;
                _childImageElement.SetLoading(false);
            }
        }
    }
}
