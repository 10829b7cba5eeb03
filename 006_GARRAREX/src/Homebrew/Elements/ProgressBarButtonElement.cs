/*
 * Builds a progress bar from a back image, a fill image and an optional text child. It behaves as
 * a button only when the data contains Action or Response. ParseElementData creates the child
 * elements before base parsing, using the image paths held at that moment. FinaliseChildElements,
 * at the end of SetupElementData, sets the images again from the parsed paths, picks the fill
 * origin and pushes the initial fill. The fill is FillCount divided by MaxCount, clamped to 0..1,
 * and the label is the count pair followed by Label. Later data events update these fields,
 * refresh the fill when the count, maximum or a changed duration requires it, and rebuild the
 * label.
 */
using System;
using System.Collections.Generic;
using Cysharp.Text;
using Homebrew.Core;  // HomebrewData
using Homebrew.Data;  // DataEvent
using GARRAREX;
using GARRAREX.UI.Components;  //eSlicedFillMethod
using UnityEngine;
using UnityEngine.UI;

namespace Homebrew.Elements
{
    /// <summary>
    /// An Button that displays progress, widget that displays/stores current and max "counts" within a progress bar
    /// Current count is concatenated with max count, with a label placed after
    /// A progress bar is displayed utilising the above values
    /// Parameters in ElementData: Color(CSS string),BackColor(CSS string),ColorGradient(CSS string),TextColor(CSS string),Text,FillImage(string),BackImage(string),FillCount(int),FillDelay(float),FillDuration(float),FillMethod(eSlicedFillMethod string),MaxCount(int),ShowCount(bool),ShowLabel(bool),Label(string),Action/Response
    /// </summary>
    public class ProgressBarButtonElement : AbstractMacroButtonElement
    {
        private GARRAREXImageElement _foreImageElement = null;
        private GARRAREXImageElement _backImageElement = null;

        private GARRAREXTextElement _childTextElement;

        /// <summary>
        /// True when the data has Action or Response. Otherwise the element is forced
        /// non-interactable and ButtonInteractable ignores calls.
        /// </summary>
        private bool _inButtonMode = false;
        
        // Defaults
        private string _fillImage = "Common/corner_4px";
        /// <summary>
        /// Both image paths start from the same default. FillImage and BackImage may replace them,
        /// but only with plain strings that are not data paths.
        /// </summary>
        private string _backImage = "Common/corner_4px";
        private bool _showCount = true;
        private bool _showLabel = true;

        /// <summary>
        /// With the default _maxCount of 0, NormalisedFill reports a full bar whatever this count
        /// is.
        /// </summary>
        private int _fillCount = 0;
        private float _fillDuration = 0f;
        private float _fillDelay = 0f;

        /// <summary>
        /// Assigned only when FillMethod parses, so until then it holds the enum's default value.
        /// </summary>
        private GARRAREXImage.eSlicedFillMethod _fillMethod;
        private int _maxCount = 0;

        /// <summary>
        /// Null until a Label entry is given. Data-path labels are ignored at setup.
        /// </summary>
        private string _label;

        public ProgressBarButtonElement(string elementID, string parentID, string panelRef, Dictionary<string, object> elementData) : base(elementID, parentID, panelRef, elementData)
        {

        }

        protected override void ParseElementData(Dictionary<string, object> elementData)
        {
            // Reset to an empty list before the children are created for this parse.
            MacroObjects = new List<HomebrewObjectData>();

            // Runs before base parsing, so base parsing never sees the colour keys consumed here.
            SetupChildElements(elementData);

            if(elementData.ContainsKey("Action") || elementData.ContainsKey("Response"))
            {
                _inButtonMode = true;
            }
            else
            {
                // The flag is written into the data itself, so base parsing reads it like any
                // other Interactable entry.
                elementData["Interactable"] = false;
            }
            
            // Continue to base parsing
            base.ParseElementData(elementData);
        }

        protected override void SetupElementData(Dictionary<string, object> elementData)
        {
            if (elementData.TryGetValue("FillCount", out var fillCountData))
            {
                _fillCount = fillCountData.ParseIntData();
            }

            if (elementData.TryGetValue("FillDelay", out var fillDelayData))
            {
                _fillDelay = fillDelayData.ParseFloatData();
            }

            if (elementData.TryGetValue("FillDuration", out var fillDurationData))
            {
                _fillDuration = fillDurationData.ParseFloatData();
            }

            if (elementData.TryGetValue("FillMethod", out var fillMethodObj))
            {
                // A data path for FillMethod is skipped without a log. Any other value must be a
                // string naming an enum member exactly, e.g. "Vertical". A non-string or misspelt
                // value such as "vertical" is logged, and the previous method is kept.
                if (!Homebrew.Core.Utils.ValidDataPath(fillMethodObj))
                {
                    if (fillMethodObj is string fillMethodData &&
                        Enum.TryParse(fillMethodData, out GARRAREXImage.eSlicedFillMethod fillMethod))
                    {
                        _fillMethod = fillMethod;
                    }
                    else
                    {
                        LogService.LogError(
                                ZString.Format(
                                        "Homebrew progress bar button '{0}' cannot parse FillMethod '{1}' expected 'Horizontal' or 'Vertical'",
                                        ElementID, fillMethodObj));
                    }
                }
            }

            // A non-string value is ignored without a log, while a data path is logged and
            // rejected, keeping the default path.
            if (elementData.TryGetValue("FillImage",out var fillImageData))
            {
                if(fillImageData is string fillImage)
                {
                    if (Homebrew.Core.Utils.ValidDataPath(fillImage))
                        LogService.LogError(ZString.Format("Homebrew progress bar button '{0}' does not support data paths for 'FillImage'", ElementID));
                    else
                        _fillImage = fillImage;
                }
            }

            if (elementData.TryGetValue("BackImage", out var backImageData))
            {
                if (backImageData is string backImage)
                {
                    if (Homebrew.Core.Utils.ValidDataPath(backImage))
                        LogService.LogError(ZString.Format("Homebrew progress bar button '{0}' does not support data paths for 'BackImage'", ElementID));
                    else
                        _backImage = backImage;
                }
            }

            if (elementData.TryGetValue("MaxCount", out var maxCountData))
            {
                _maxCount= maxCountData.ParseIntData();
            }

            // A data-path value is skipped, leaving ShowCount at its default of true. ShowLabel
            // below follows the same rule.
            if (elementData.TryGetValue("ShowCount", out var showCountData) && !Homebrew.Core.Utils.ValidDataPath(showCountData))
            {
                _showCount = Convert.ToBoolean(showCountData);
            }

            if (elementData.TryGetValue("ShowLabel", out var showLabelData) && !Homebrew.Core.Utils.ValidDataPath(showLabelData))
            {
                _showLabel = Convert.ToBoolean(showLabelData);
            }

            if (elementData.TryGetValue("Label", out var labelData))
            {
                if (labelData is string labelString && !Homebrew.Core.Utils.ValidDataPath(labelString))
                {
                    _label = labelString;
                }
            }

            // Base setup runs first, and then FinaliseChildElements applies the fill settings and
            // image paths read above.
            base.SetupElementData(elementData);
            FinaliseChildElements();
        }

        private void SetupChildElements(IDictionary<string, object> elementData)
        {
            // The back defaults to white, the fill to black and the text to white when no colour
            // key is given.
            string backColor = "#ffffff";
            if (elementData.ContainsKey("BackColor"))
            {
                backColor = elementData["BackColor"] as string;
                elementData.Remove("BackColor"); // Make sure no child elements reference this
            }

            // Created from _backImage as it stands now. FinaliseChildElements later calls SetImage
            // with the final path.
            _backImageElement = ImageObject(_backImage, backColor, label: "back");
            
            string foreColor = "#000000";
            if (elementData.ContainsKey("Color"))
            {
                foreColor = elementData["Color"] as string;
                elementData.Remove("Color"); // Make sure no child elements reference this
            }

            string colorGradient = null;
            if (elementData.ContainsKey("ColorGradient"))
            {
                colorGradient = elementData["ColorGradient"] as string;
                elementData.Remove("ColorGradient"); // Make sure no child elements reference this
            }

            // A null colorGradient is passed through when no ColorGradient entry exists.
            _foreImageElement =  ImageObject(_fillImage, foreColor, colorGradient);

            string textColor = "#ffffff";
            if (elementData.ContainsKey("TextColor"))
            {
                textColor = elementData["TextColor"] as string;
                elementData.Remove("TextColor"); // Make sure no child elements reference this
            }
            // The text child exists only when a Text entry is present. Without it BuildLabel does
            // nothing, so ShowCount, ShowLabel and Label have no visible effect.
            if (elementData.ContainsKey("Text"))
                _childTextElement = TextObject(elementData, textColor);
        }

        private void FinaliseChildElements()
        {
            _foreImageElement.ImageType = Image.Type.Sliced;
            _foreImageElement.SlicedFillMethod = _fillMethod;
            // The Horizontal method fills from the left, and every other method fills from the
            // bottom.
            _foreImageElement.FillOrigin = _fillMethod == GARRAREXImage.eSlicedFillMethod.Horizontal ? (int)Image.OriginHorizontal.Left : (int)Image.OriginVertical.Bottom;
            _foreImageElement.SetImage(_fillImage);
            _backImageElement.SetImage(_backImage);
            _foreImageElement.FillDelay = _fillDelay;
            _foreImageElement.FillDuration = _fillDuration;
            // The image is not populated yet, so the fill goes in as its data (its setter needs
            // the component).
            _foreImageElement.UpdateElement(new Dictionary<string, object> { ["FillAmount"] = NormalisedFill });
            BuildLabel();
        }

        /// <summary>
        /// Outside button mode the call is ignored, so the bar stays non-interactable. In button
        /// mode both images drop to 0.3 alpha whenever Interactable is false after the base call.
        /// </summary>
        public override void ButtonInteractable(bool active)
        {
            if (_inButtonMode)
            {
                base.ButtonInteractable(active);
                _foreImageElement.SetAlpha(Interactable ? 1f : 0.3f);
                _backImageElement.SetAlpha(Interactable ? 1f : 0.3f);
            } 
        }

        protected override void OnDataEvent(DataEvent dataEvent, string panelID, string bucketName, string attribute,
                string dataPath, string contextId, object value)
        {
            // Set for every attribute this class handles, even a Label whose value is not a
            // string, so those events never reach the base handler.
            bool ParsedAttribute = false;
            try
            {
                switch (attribute)
                {
                    case "FillCount":
                    {
                        _fillCount = Convert.ToInt32(value);
                        
                        // Update Fill
                        CalculateFill();
                        ParsedAttribute = true;
                        break;
                    }
                    case "FillDelay":
                    {
                        _fillDelay = Convert.ToSingle(value);
                        // A new delay is stored on the image but does not start a fill update by
                        // itself.
                        _foreImageElement.FillDelay = _fillDelay;
                        ParsedAttribute = true;
                        break;
                    }
                    case "FillDuration":
                    {
                        float prevValue = _fillDuration;
                        _fillDuration = Convert.ToSingle(value);
                        
                        _foreImageElement.FillDuration = _fillDuration;
                        // The fill is recalculated only when the duration actually changes. For
                        // example, 0.5 followed by 0.5 skips it.
                        if (Math.Abs(prevValue - _fillDuration) > float.Epsilon)
                        {
                            // Update Fill
                            CalculateFill();
                        }
                        ParsedAttribute = true;
                        break;
                    }
                    case "MaxCount":
                    {
                        _maxCount = Convert.ToInt32(value);
                        
                        // Update Fill
                        CalculateFill();
                        ParsedAttribute = true;
                        break;
                    }
                    case "ShowCount":
                    {
                        _showCount = Convert.ToBoolean(value);
                        ParsedAttribute = true;
                        break;
                    }
                    case "ShowLabel":
                    {
                        _showLabel = Convert.ToBoolean(value);
                        ParsedAttribute = true;
                        break;
                    }
                    case "Label":
                    {
                        // A non-string Label value leaves the current label in place.
                        if (value is string labelString)
                            _label = labelString;
                        ParsedAttribute = true;
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                // A conversion failure, e.g. a FillCount of "abc", is logged and returns early, so
                // neither the label rebuild nor the base handler runs.
                LogService.LogError(ZString.Format("Homebrew progress button bar '{0}' has incorrect value for attribute '{1}': {2}", ElementID, attribute, e.Message));
                return;
            }

            if (ParsedAttribute)
            {
                // Every handled attribute rebuilds the label, because the count, the maximum, both
                // flags and the label text all feed into it.
                BuildLabel();
            }
            else
            {
                base.OnDataEvent(dataEvent, panelID, bucketName, attribute, dataPath, contextId, value);
            }
        }

        /// <summary>
        /// For example, count 3 with maximum 4 gives 0.75, count 5 with maximum 4 clamps to 1, and
        /// count -2 clamps to 0. A maximum of 0 always means full.
        /// </summary>
        private float NormalisedFill => _maxCount == 0 ? 1f : Mathf.Clamp((float)_fillCount / _maxCount, 0f, 1f);

        private void CalculateFill()
        {
           // Used by data events. The initial fill is supplied through UpdateElement in
           // FinaliseChildElements instead.
           _foreImageElement.FillAmount = NormalisedFill;

        }

        private void BuildLabel()
        {
            if (_childTextElement != null) {
                // With both flags set, count 3, maximum 10 and label "XP" give "3/10 XP". With
                // ShowCount off the result is just the label, and with ShowLabel off it is empty,
                // which also hides the count.
                var str = _showLabel? (_showCount? ZString.Concat(_fillCount, "/", _maxCount," " , _label) : _label) : "";
                _childTextElement.Text = str;
            }
        }
    }
}
