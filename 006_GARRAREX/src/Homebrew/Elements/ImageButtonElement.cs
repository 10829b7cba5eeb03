/*
 * Builds an image button as a macro. The lower-cased "Type" key picks a built-in icon path, or for
 * "std" (the default) an "ImagePath" key. The helpers create a child image element, and a
 * foreground image when "ForeImagePath" is given. The helpers remove each key they consume from
 * elementData and add a "close" Response for the close and exit types, all before
 * base.ParseElementData runs. GetDefinition builds a definition dictionary with the ImageButton
 * element type and selected keys copied from the input.
 */
using System;
using System.Collections.Generic;
using Cysharp.Text;
using Homebrew.Components;
using Homebrew.Core;
using UnityEngine;

namespace Homebrew.Elements
{
    public class ImageButtonElement : AbstractMacroButtonElement
    {
        /// <summary>
        /// Set by Base and ForegroundImageElement. Either may stay null, for an unrecognised type
        /// or when no foreground path is given, so ButtonInteractable uses null-conditional calls.
        /// </summary>
        private GARRAREXImageElement _childImageElement;
        private GARRAREXImageElement _childForeImageElement;
        /// <summary>
        /// Stays "std" when Type is absent. A Type that is not a string becomes null, which falls
        /// to the default case and is logged.
        /// </summary>
        private string _macroType = "std";
        
        public ImageButtonElement(string elementID, string parentID, string panelRef, Dictionary<string, object> elementData) : base(elementID, parentID, panelRef, elementData)
        {
        }

        protected override void ParseElementData(Dictionary<string, object> elementData)
        {
            // A fresh list is created on every parse, so objects from an earlier parse are not
            // kept.
            MacroObjects = new List<HomebrewObjectData>();

            if (elementData.TryGetValue("Type", out var imageType))
            {
                _macroType = imageType as string;
                _macroType = _macroType?.ToLower();
            }

            switch (_macroType)
            {
                case "back":
                    Base("Common/back", elementData);
                    break;
                case "clear":
                    Base("Common/clear", elementData);
                    break;
                case "close":
                    Close(elementData);
                    break;
                case "cross":
                    Base("Common/circle_cross", elementData);
                    break;
                case "exit":
                    Exit(elementData);
                    break;
                case "arrow_next":
                    Base("Common/Arrow", elementData);
                    break;
                case "arrow_prev":
                    Base("Common/ArrowPrev", elementData);
                    break;
                case "next":
                    Base("Common/NextIcon", elementData);
                    break;
                case "prev":
                    Base("Common/PrevIcon", elementData);
                    break;
                case "plus":
                    Base("Common/plus", elementData);
                    break;
                case "question":
                    Base("Common/question", elementData);                    
                    break;
                case "search":
                    Base("Common/Search", elementData);
                    break;
                case "std":
                    Standard(elementData);
                    break;
                case "tick":
                    Base("Common/circle_tick", elementData);
                    break;
                case "zoom_in":
                    Base("Common/zoom_in", elementData);
                    break;
                case "zoom_out":
                    Base("Common/zoom_out", elementData);
                    break;
                case "increase":
                    Base("Common/increase", elementData);
                    break;
                case "decrease":
                    Base("Common/decrease", elementData);
                    break;
                default:
                    // No child image is created for an unrecognised type, but base parsing still
                    // runs.
                    GARRAREX.LogService.LogError(ZString.Concat("Homebrew macro image button unrecognised type: ", _macroType));
                    break;
            }
            
            // Runs last, after the helpers have removed their keys and possibly set Response.
            base.ParseElementData(elementData);
        }

        /// <summary>
        /// Color and ColorGradient are null when absent or not strings. Both keys are removed once
        /// read.
        /// </summary>
        private void Base(string imagePath, IDictionary<string, object> elementData)
        {
            string color = null;
            if (elementData.ContainsKey("Color"))
            {
                color = elementData["Color"] as string;
                elementData.Remove("Color");
            }

            string gradient = null;
            if (elementData.ContainsKey("ColorGradient"))
            {
                gradient = elementData["ColorGradient"] as string;
                elementData.Remove("ColorGradient");
            }
            
            _childImageElement = ImageObject(imagePath, color, gradient);

            // Load foreground imagine element if exists
            if (elementData.ContainsKey("ForeImagePath"))
            {
                var forePath = elementData["ForeImagePath"] as string;
                elementData.Remove("ForeImagePath");

                // The foreground helper receives the same dictionary, so its own keys are removed
                // from it too.
                ForegroundImageElement(forePath, elementData);
            }
        }

        /// <summary>
        /// Defaults are white, 80 wide and 80 high, held as strings. Because each value is read
        /// with "as string", a non-string value becomes null; for example, a boxed int 80 for
        /// ForeWidth passes null rather than "80".
        /// </summary>
        private void ForegroundImageElement(string imagePath, IDictionary<string, object> elementData)
        {
            string color = "#ffffff";
            if (elementData.ContainsKey("ForeColor"))
            {
                color = elementData["ForeColor"] as string;
                elementData.Remove("ForeColor");
            }

            string gradient = null;
            if (elementData.ContainsKey("ForeColorGradient"))
            {
                gradient = elementData["ForeColorGradient"] as string;
                elementData.Remove("ForeColorGradient");
            }

            string foreWidth = "80";
            if (elementData.ContainsKey("ForeWidth"))
            {
                foreWidth = elementData["ForeWidth"] as string;
                elementData.Remove("ForeWidth");
            }

            string foreHeight = "80";
            if (elementData.ContainsKey("ForeHeight"))
            {
                foreHeight = elementData["ForeHeight"] as string;
                elementData.Remove("ForeHeight");
            }
            
            string foreOffset = null;
            if (elementData.ContainsKey("ForeOffset"))
            {
                foreOffset = elementData["ForeOffset"] as string;
                elementData.Remove("ForeOffset");
            }
            
            string forePadding = null;
            if (elementData.ContainsKey("ForePadding"))
            {
                forePadding = elementData["ForePadding"] as string;
                elementData.Remove("ForePadding");
            }

            // The two false flags and the "fore" name distinguish this second image from the main
            // one.
            _childForeImageElement = ImageObject(imagePath, color, gradient, false, false, foreWidth, foreHeight, "fore", forePadding, foreOffset);
        }
        
        private void Close(IDictionary<string, object> elementData)
        {   
            Base("Common/CloseIcon", elementData);
            
            // The default applies only when Response is absent, so an explicit Response always
            // wins.
            if (!elementData.ContainsKey("Response"))
            {
                elementData["Response"] = "close";
            }
        }
        
        private void Exit(IDictionary<string, object> elementData)
        {
            Base("Common/exit_cross", elementData);
            
            if (!elementData.ContainsKey("Response"))
            {
                elementData["Response"] = "close";
            }
        }

        private void Standard(IDictionary<string, object> elementData)
        {
            string imagePath = "Common/empty";
            if (elementData.ContainsKey("ImagePath"))
            {
                // The ImagePath key is removed once read; a non-string value gives a null path.
                imagePath = elementData["ImagePath"] as string;
                elementData.Remove("ImagePath");
            }
            
            Base(imagePath, elementData);
        }

        /// <summary>
        /// Alpha follows the Interactable field after the base call, and it is reapplied even when
        /// the base call changes nothing. For example, false gives 0.3 and true gives 1.
        /// </summary>
        public override void ButtonInteractable(bool active)
        {
            base.ButtonInteractable(active);
            
            _childImageElement?.SetAlpha(Interactable ? 1f : 0.3f);
            _childForeImageElement?.SetAlpha(Interactable ? 1f : 0.3f);
        }

        /// <summary>
        /// Copies only ImagePath, Color and Type into the definition; the full elementData is also
        /// passed to GetObjectDefinition. elementData must not be null because TryGetValue is
        /// called on it. GetID receives the element ID, the label and "image_button".
        /// </summary>
        public static Dictionary<string, object> GetDefinition(string elementID,
                                                               Dictionary<string, object> elementData,
                                                               string label = null)
        {
            var dict = new Dictionary<string, object>
            {
                { "ElementType", "ImageButton" }
            };

            if (elementData.TryGetValue("ImagePath", out var imagePath))
            {
                dict["ImagePath"] = imagePath;
            }
            
            if (elementData.TryGetValue("Color", out var imageColor))
            {
                dict["Color"] = imageColor;
            }

            if (elementData.TryGetValue("Type", out var imageType))
            {
                dict["Type"] = imageType;
            }
                    
            return GetObjectDefinition(GetID(elementID, label, "image_button"), elementData, dict);
        }
    }
}
