/*
 * Turns an existing scene object holding the input field into a styled, working text box. The
 * object gets a rounded dark background image, then a clipped child viewport is made, and a faded
 * placeholder and the live text are stretched inside it. Each new piece is assigned to the
 * matching input field reference, and the same GameObject is returned.
 */
using GARRAREX.Utils;
using GARRAREX.Utils.Extensions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI.Components {
    public static class LKWDUIDefaultComponents {
        /// <summary>
        /// Create a default input field component
        /// </summary>
        /// <param name="inputField">The source component that exists in scene</param>
        /// <param name="textViewportPadding">Whether to apply padding to the text viewport or not</param>
        public static GameObject CreateLKWDTMPInputField(this LKWDTMPInputField inputField, bool textViewportPadding = true) {
            GameObject image = inputField.gameObject;
            GARRAREXImage inputFieldImage = image.AddComponent<GARRAREXImage>();
            inputFieldImage.LoadImage("local://Common/roundcorner_12pt_full");
            // Lets the background receive pointer hits, so clicks on the box reach the input field
            // on the same object.
            inputFieldImage.raycastTarget = true;
            inputFieldImage.color = Utils.Extensions.ColorExtension.FromHexString("#0C0C15");
            
            // Set up viewport.
            GameObject viewport = new GameObject("TextArea", typeof(RectMask2D));
            RectTransform viewportRect = inputField.textViewport = viewport.gameObject.GetComponent<RectTransform>();
            viewportRect.SetParent(image.transform, false);
            viewportRect.SetAnchor(AnchorPresets.StretchAll);
            // With stretch-all anchors these offsets inset the viewport 32 units left and right
            // and 8 top and bottom; without padding it covers the whole background.
            if (textViewportPadding) {
                viewportRect.offsetMin = new Vector2(32f, 8f);
                viewportRect.offsetMax = new Vector2(-32f, -8f);
            }

            // Set up placeholder.
            Graphic placeholder = inputField.placeholder = new GameObject("TxtPlaceholder").AddComponent<GARRAREXTextMeshProUGUI>();
            // The cast holds because the graphic was just created as this type.
            GARRAREXTextMeshProUGUI placeholderTMP = (GARRAREXTextMeshProUGUI) placeholder;
            placeholderTMP.color = new Color(1f, 1f,1f, 0.38f);
            placeholderTMP.text = "Enter text...";
            placeholderTMP.fontSize = 40;
            placeholderTMP.alignment = TextAlignmentOptions.Center;
            
            // The same variable is reused for each child's RectTransform; parenting with false
            // keeps local values unchanged.
            viewportRect = placeholderTMP.gameObject.GetComponent<RectTransform>();
            viewportRect.SetParent(viewport.transform, false);
            viewportRect.SetAndStretchToParentSize(viewport.transform);
            
            // Set up textComponent.
            TMP_Text text = inputField.textComponent = new GameObject("TxtInput").AddComponent<GARRAREXTextMeshProUGUI>();
            GARRAREXTextMeshProUGUI textTMP = (GARRAREXTextMeshProUGUI) text;
            textTMP.color = Color.white;
            // Starts the display from the field's current text.
            textTMP.text = inputField.text;
            textTMP.fontSize = 40;
            textTMP.alignment = TextAlignmentOptions.Center;
            
            viewportRect = textTMP.gameObject.GetComponent<RectTransform>();
            viewportRect.SetParent(viewport.transform, false);
            viewportRect.SetAndStretchToParentSize(viewport.transform);
            
            // Takes the font asset from the new text component.
            inputField.fontAsset = textTMP.font;
            
            return image;
        }
    }
}
