/*
 * Provides helpers for button elements built from child objects. Each helper fills a data
 * dictionary and turns it into an object definition through the matching element type's
 * GetDefinition. It then wraps that definition in HomebrewObjectData tied to this element's panel
 * and ID and stores it in MacroObjects. Finally it returns the typed element found inside the new
 * object, so the caller can keep a reference to it. The stored objects are later handed out
 * through AllocateMacroObjects.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Homebrew.Core;
using GARRAREX;
using Cysharp.Text;

namespace Homebrew.Elements
{
    public class AbstractMacroButtonElement : GARRAREXButtonElement
    {
        protected AbstractMacroButtonElement(string elementID, string parentID, string panelRef, Dictionary<string, object> elementData) : base(elementID, parentID, panelRef, elementData) { }

        /// <summary>
        /// Creates the object data with PanelRef and ElementID as its owner and keeps it in
        /// MacroObjects, so the output of every helper is collected in one list.
        /// </summary>
        private HomebrewObjectData AddMacroObject(Dictionary<string, object> childObject)
        {
            var macroObject = new HomebrewObjectData(childObject, PanelRef, ElementID);
            MacroObjects.Add(macroObject);
            return macroObject;
        }

        protected GARRAREXImageElement ImageObject(string imagePath = null, string colour = null, string colourGradient = null, bool raycastTarget = false, bool showSpinner = false, string width = null, string height = null, string label = null, string padding = null, string offset = null)
        {
            var imageData = new Dictionary<string, object>();
            // Only non-null arguments are written, but RaycastTarget and ShowSpinner are always
            // set, so the definition carries explicit values for both.
            if (imagePath != null) imageData["ImagePath"] = imagePath;
            if (colour != null) imageData["Color"] = colour;
            if (colourGradient != null) imageData["ColorGradient"] = colourGradient;
            imageData["RaycastTarget"] = raycastTarget;
            imageData["ShowSpinner"] = showSpinner;
            if (width != null) imageData["Width"] = width;
            if (height != null) imageData["Height"] = height;
            if (padding != null) imageData["Padding"] = padding;
            if (offset != null) imageData["PositionOffset"] = offset;
            
            var imageObjectDefinition = GARRAREXImageElement.GetDefinition(ElementID, imageData, label);
            var macroObject = AddMacroObject(imageObjectDefinition);
            return macroObject.FindElement<GARRAREXImageElement>();
        }

        protected GARRAREXImageElement SpinnerObject(string spinnerScale, bool active = false, string label = null)
        {
            // Spinner images always show the spinner; the scale string and the initial Active flag
            // come from the caller.
            var spinnerData = new Dictionary<string, object>
            {
                ["ShowSpinner"] = true,
                ["Active"] = active,
                ["Scale"] = spinnerScale
            };

            var spinnerObjectDefinition = GARRAREXImageElement.GetDefinition(ElementID, spinnerData, label);
            var macroObject = AddMacroObject(spinnerObjectDefinition);
            return macroObject.FindElement<GARRAREXImageElement>();
        }

        protected GARRAREXTextElement TextObject(IDictionary<string, object> elementData, string colour)
        {
            // The copy is taken before the removals below, so it keeps Text, FontSize and
            // BestFitRange while the caller's dictionary loses them. Color is always set, even to
            // null.
            var containerElementData = new Dictionary<string, object>(elementData)
            {
                ["Color"] = colour
            };

            if (elementData.ContainsKey("Text")) elementData.Remove("Text");
            if (elementData.ContainsKey("FontSize")) elementData.Remove("FontSize");
            if (elementData.ContainsKey("BestFitRange")) elementData.Remove("BestFitRange");

            // TextSize is removed from both dictionaries and, when it is a string, becomes a
            // best-fit range with the font size set to its upper bound. For example, "24,48" gives
            // BestFitRange [24, 48] and FontSize 48, and "36" gives [36, 36] and 36. Parts after
            // the second are ignored, and a part that is not an integer makes Convert.ToInt32
            // throw a FormatException. A non-string TextSize is dropped without setting a range.
            if (elementData.TryGetValue("TextSize", out object textSize))
            {
                elementData.Remove("TextSize");
                containerElementData.Remove("TextSize");
                if (textSize is string textSizeString)
                {
                    var textSizeRange = new int[2];
                    var data = textSizeString.Split(',');
                    if (data.Length > 1)
                    {
                        textSizeRange[0] = Convert.ToInt32(data[0]);
                        textSizeRange[1] = Convert.ToInt32(data[1]);
                    }
                    else if (data.Length == 1)
                    {
                        textSizeRange[0] = Convert.ToInt32(data[0]);
                        textSizeRange[1] = Convert.ToInt32(data[0]);
                    }
                    else
                    {
                        LogService.LogError("Homebrew 'TextObject' expects 'TextSize' to have 1 or 2 elements but found " + data.Length);
                        textSizeRange[0] = 42;
                        textSizeRange[1] = 42;
                    }
                    containerElementData["BestFitRange"] = textSizeRange;
                    containerElementData["FontSize"] = textSizeRange[1];
                }
            }

            var textObjectDefinition = GARRAREXTextElement.GetDefinition(ElementID, containerElementData);
            var macroObject = AddMacroObject(textObjectDefinition);
            return macroObject.FindElement<GARRAREXTextElement>();
        }

        protected SimpleLayoutElement LayoutObject(Dictionary<string, object> elementData, List<Dictionary<string, object>> childElementData = null, string label = null)
        {
            // Works on a copy, so the caller's dictionary is not changed when Children is added.
            var layoutElementData = new Dictionary<string, object>(elementData);
            if (childElementData != null) layoutElementData["Children"] = childElementData;
            
            var layoutObjectDefinition = LayoutElement.GetDefinition(ElementID, layoutElementData, label);
            var macroObject = AddMacroObject(layoutObjectDefinition);
            return macroObject.FindElement<SimpleLayoutElement>();
        }
        
        /// <summary>
        /// Maps the five known icon names to image paths; any other name, or null, returns null.
        /// </summary>
        protected static string ConvertIconType(string iconType)
        {
            switch (iconType)
            {
                case "coins": return "Common/coin_icon";
                case "crowns": return "Common/crown_icon";
                case "gems": return "Common/gem_icon";
                case "lock": return "Common/padlock";
                case "empty": return "Common/empty";
            }

            return null;
        }
    }
}
