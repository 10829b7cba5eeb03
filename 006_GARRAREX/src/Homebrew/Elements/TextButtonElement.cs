/*
 * Builds a button from a background image and a text, chosen by the lower-cased Type key: "cta"
 * (the default), "cta_alt" or "std". Each variant takes its own keys out of elementData and
 * creates the image and text through ImageObject and TextObject. It keeps the image so
 * ButtonInteractable can fade it.
 */
using System.Collections.Generic;
using Cysharp.Text;
using GARRAREX;
using GARRAREX.Utils.Extensions;
using Homebrew.Core;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;
using static Homebrew.Core.HomebrewObjectData;

namespace Homebrew.Elements
{
    /// <summary>
    /// Element that includes a responding image element and a responding text element
    /// </summary>
    public class TextButtonElement : AbstractMacroButtonElement
    {
        private GARRAREXImageElement _childImageElement;
        /// <summary>
        /// Used when Type is absent or is not a string.
        /// </summary>
        private string           _macroType = "cta";

        public TextButtonElement(
                string elementID,     
                string parentID, 
                string panelRef, 
                Dictionary<string, object> elementData)
                    : base(elementID, parentID, panelRef, elementData)
        {
        }

        protected override void ParseElementData(Dictionary<string, object> elementData)
        {
            MacroObjects = new List<HomebrewObjectData>();
            
            if (elementData.TryGetValue("Type", out var type) && type is string strType)
            {
                _macroType = strType;
                _macroType = _macroType?.ToLower();
            }

            switch (_macroType)
            {
                case "cta":
                    CallToAction(elementData);
                    break;
                case "cta_alt":
                    CallToActionAlt(elementData);
                    break;
                case "std":
                    Standard(elementData);
                    break;
                default:
                    // An unknown type creates neither image nor text, leaving _childImageElement
                    // null, which ButtonInteractable handles through ?.
                    LogService.LogError(ZString.Format("Homebrew text button '{0}' unrecognised type: {1}", ElementID, _macroType));
                    break;
            }

            // Runs after the variant builders have removed the keys they consumed, so the base
            // parse does not see them.
            base.ParseElementData(elementData);
        }
        
        
        /// <summary>
        /// Only the background image can be replaced, through ImagePath; the colours are fixed, and
        /// a non-string ImagePath becomes null through as.
        /// </summary>
        private void CallToAction(IDictionary<string, object> elementData)
        {
            var backgroundImage = "Common/roundcorner_20pt_full";
            
            if (elementData.ContainsKey("ImagePath"))
            {
                backgroundImage = elementData["ImagePath"] as string; 
                elementData.Remove("ImagePath");
            }

            _childImageElement = ImageObject(backgroundImage, "#00ff97", "std");
            TextObject(elementData, "#000000");
        }
        
        private void CallToActionAlt(IDictionary<string, object> elementData)
        {
            var backgroundImage = "Common/roundcorner_20pt_full";
            
            if (elementData.ContainsKey("ImagePath"))
            {
                backgroundImage = elementData["ImagePath"] as string; ;
                elementData.Remove("ImagePath");
            }

            _childImageElement = ImageObject(backgroundImage, "#b0b4b5");
            TextObject(elementData, "#000000");
        }
        
        /// <summary>
        /// Color, ColorGradientBtn, ImagePath and TextColor replace the defaults of black
        /// background, no gradient and white text, and each is removed once read. A non-string
        /// value becomes null through as.
        /// </summary>
        private void Standard(IDictionary<string, object> elementData)
        {
            var backgroundColour = "#000000";
            var backgroundGradient = null as string;
            var backgroundImage = "Common/roundcorner_20pt_full";

            if (elementData.ContainsKey("Color"))
            {
                backgroundColour = elementData["Color"] as string;
                elementData.Remove("Color");
            }
            
            if (elementData.ContainsKey("ColorGradientBtn"))
            {
                backgroundGradient = elementData["ColorGradientBtn"] as string;
                elementData.Remove("ColorGradientBtn");
            }
            
            if (elementData.ContainsKey("ImagePath"))
            {
                backgroundImage = elementData["ImagePath"] as string;
                elementData.Remove("ImagePath");
            }

            _childImageElement = ImageObject(backgroundImage, backgroundColour, backgroundGradient);

            var textColor = "#ffffff";
            if (elementData.ContainsKey("TextColor"))
            {
                textColor = elementData["TextColor"] as string;
                elementData.Remove("TextColor");
            }
            
            TextObject(elementData, textColor);
        }

        /// <summary>
        /// Alpha follows Interactable after the base call: 1 when interactable and 0.3 otherwise.
        /// </summary>
        public override void ButtonInteractable(bool active)
        {
            base.ButtonInteractable(active);
            _childImageElement?.SetAlpha(Interactable ? 1 : 0.3f);
        }
    }
}
