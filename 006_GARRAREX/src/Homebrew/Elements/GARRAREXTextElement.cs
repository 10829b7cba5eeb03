/*
 * Holds the settings for a GARRAREXTextMeshProUGUI, parsed from a definition dictionary, and
 * writes them onto the component. SetupElementData reads the keys and then runs the stored text
 * through ApplyEffect once, after the loop. The Text setter and the Text data event send text
 * through ApplyEffect again before the component receives it. PopulateComponent keeps the
 * component so that later Text and Color events can update it directly. GetDefinition builds a
 * definition dictionary in the other direction, filling defaults for missing text, anchor, size
 * and best-fit range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Homebrew.Core;
using Homebrew.Data;
using GARRAREX;
using GARRAREX.Containers;
using static GARRAREX.Services;
using GARRAREX.UI.Components;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Homebrew.Elements
{
    /// <summary>
    /// Text element for GARRAREXTextMeshProUGUI. Rounding, number formatting and bold or italic tags
    /// are applied to the stored string itself, so the component only ever receives finished text.
    /// </summary>
    public class GARRAREXTextElement : AbstractHomebrewElement
    {
        /// <summary>
        /// Defaults to 40, matching ResetComponent; replaced by FontSize, or by BestFitRange when
        /// both ends of the range are equal.
        /// </summary>
        private int _fontSize = 40;
        private TMPro.FontStyles _fontStyles;
        private string _text = "";
        private bool _richText = true;
        private bool _bestFit;
        /// <summary>
        /// Zero means no range was given; SetComponentValues then pins both min and max to
        /// _fontSize.
        /// </summary>
        private Vector2 _bestFitRange = Vector2.zero;
        private TextAnchor _textAnchor = TextAnchor.MiddleCenter;
        private Color _textColor = Color.white;
        
        
        private bool _boldEffect;
        private bool _italicEffect;
        /// <summary>
        /// Holds a .NET numeric format string such as N2, built from FormatNumber.
        /// </summary>
        private string _formatNumber;
        /// <summary>
        /// Set from RoundNumber; ApplyEffect compares it against floor, ceil and nearest.
        /// </summary>
        private string _roundNumber;

        private GARRAREXTextMeshProUGUI _textComponent;

        public string Text
        {
            get => _text;
            set
            {
                // Null becomes the literal MISSING before unescaping; the component is updated
                // only after PopulateComponent has stored it.
                _text = value ?? "MISSING";
                _text = LifeCompression.UnescapeUTF16(_text);
                _text = ApplyEffect(_text);

                if (_textComponent != null)
                {
                    _textComponent.text = _text;
                }
            }
        }

        public GARRAREXTextElement(string elementID, string parentID, string panelRef, Dictionary<string, object> elementData = null) : base(elementID,
            typeof(GARRAREXTextMeshProUGUI), parentID, panelRef, elementData)
        {
        }

        protected override void SetupElementData(Dictionary<string, object> elementData)
        {
            foreach (var (key, value) in elementData)
            {
                switch (key)
                {
                    case "FontSize":
                        _fontSize = Convert.ToInt32(value);
                        break;
                    case "FontStyles":
                        var styleString = value.ToString();
                        // "Bold|Italic" parses each name and ORs the results into one FontStyles
                        // value; Enum.Parse throws on a name TMPro does not define.
                        _fontStyles = styleString.Split('|').Select(s => (TMPro.FontStyles)Enum.Parse(typeof(TMPro.FontStyles), s))
                            .Aggregate((a, fontStyles) => a | fontStyles);
                        break;
                    case "Text":
                        _text = value.ToString();
                        _text = LifeCompression.UnescapeUTF16(_text);
                        break;
                    case "BestFitRange":
                        if (value is Vector2 newSize)
                        {
                            _bestFitRange = newSize;
                        }
                        else
                        {
                            var corners = (int[])value;
                            _bestFitRange = new Vector2(corners[0], corners[1]);
                        }

                        // Equal ends, such as [30,30], pin the size at 30 with auto sizing off,
                        // while [20,42] turns auto sizing on. With equal ends, a FontSize key
                        // enumerated after this one overrides the pinned size.
                        if ((int)_bestFitRange.x == (int)_bestFitRange.y)
                        {
                            _fontSize = (int)_bestFitRange.x;
                            _bestFit = false;
                        }
                        else
                        {
                            _bestFit = true;
                        }

                        break;
                    case "RichTextEnabled":
                        _richText = Convert.ToBoolean(value);
                        break;
                    case "TextAnchor":
                        _textAnchor = (TextAnchor)Enum.Parse(typeof(TextAnchor), value.ToString());
                        break;
                    case "Color":
                        _textColor = HelperFunctions.ParseColorData(value);
                        break;
                    case "Bold":
                        _boldEffect = Convert.ToBoolean(value);
                        // The tags ApplyEffect adds need rich text, so Bold and Italic turn it on
                        // even if RichTextEnabled turned it off earlier in the loop.
                        _richText = true;
                        break;
                    case "Italic":
                        _italicEffect = Convert.ToBoolean(value);
                        _richText = true;
                        break;
                    case "FormatNumber":
                        // A value of 2 gives N2, so 1234.5 formats as 1,234.50 in en-GB.
                        _formatNumber = "N" + Convert.ToString(value);
                        break;
                    case "RoundNumber":
                        _roundNumber = Convert.ToString(value);
                        break;
                }
            }

            // Effects run once after the loop, so they use the final rounding, format and style
            // settings whatever order the keys came in.
            _text = ApplyEffect(_text);
        }

        public override object PopulateComponent(object componentObject)
        {
            _textComponent = (GARRAREXTextMeshProUGUI)componentObject;
            SetComponentValues(_textComponent);
            return _textComponent;
        }

        public override void SetActive(bool active)
        {
            _textComponent.gameObject.SetActive(active);
        }

        public override void UpdateElement(Dictionary<string, object> newData)
        {
            base.UpdateElement(newData);
            if (_textComponent != null)
            {
                SetComponentValues(_textComponent);
            }
        }

        public void SetComponentValues(GARRAREXTextMeshProUGUI textComponent)
        {
            textComponent.color = _textColor;
            textComponent.richText = _richText;
            // The font size is clamped even when auto sizing is on, and the best-fit range below
            // is clamped as a pair.
            textComponent.fontSize = GARRAREXText.ClampFontSize(_fontSize);
            textComponent.fontStyle = _fontStyles;
            textComponent.enableAutoSizing = _bestFit;
            // With no range given, min and max both equal the fixed size, so auto sizing has no
            // room to change it.
            if (_bestFitRange == Vector2.zero)
            {
                textComponent.fontSizeMin = _fontSize;
                textComponent.fontSizeMax = _fontSize;
            }
            else
            {
                var size = GARRAREXText.ClampBestFitSize((int) _bestFitRange.x, (int) _bestFitRange.y);
                textComponent.fontSizeMin = size.Item1;
                textComponent.fontSizeMax = size.Item2;
            }

            // Word wrapping and vertical truncation are set here regardless of the definition.
            textComponent.alignment = GARRAREXTextMeshProUGUI.ConvertUnityTextAnchor(_textAnchor, false);
            textComponent.enableWordWrapping = true;
            textComponent.overflowMode = GARRAREXTextMeshProUGUI.ConvertUnityOverflow(HorizontalWrapMode.Wrap, VerticalWrapMode.Truncate, false);
            textComponent.text = _text;
        }

        public override void ResetComponent(object componentObject)
        {
            TMP_Text garrarexText = (GARRAREXTextMeshProUGUI) componentObject;
            garrarexText.font = null;
            garrarexText.text = "";
            garrarexText.enableAutoSizing = false;
            // Matches the field default of 40 and the GARRAREXText.ClampFontSize bounds of 10–200.
            garrarexText.fontSize = 40;
            garrarexText.fontSizeMin = 10;
            garrarexText.fontSizeMax = 200;
        }

        protected override void OnDataEvent(DataEvent dataEvent, string panelID, string bucketName, string attribute, string dataPath, string contextId, object value)
        {
            bool passDataToRuntime = false;
            if (attribute == "Color")
            {
                // A null or non-string value falls back to #000000; the component must already be
                // populated because it is written directly.
                _textColor = HelperFunctions.ParseColorData(value as string ?? "#000000");
                _textComponent.color = _textColor;
            }
            else if (attribute == "Text")
            {
                // Convert.ToString turns a null value into an empty string, so a null text event
                // clears the text instead of showing MISSING.
                var newText = Convert.ToString(value);
                // The setter runs ApplyEffect a second time; the <b> and <i> checks stop the tags
                // from doubling, and an already tagged string no longer parses as a number.
                newText = ApplyEffect(newText);
                Text = newText;
            }
            else
            {
                passDataToRuntime = true;
            }

            if (passDataToRuntime)
            {
                base.OnDataEvent(dataEvent, panelID, bucketName, attribute, dataPath, contextId, value);
            }
        }
        
        /// <summary>
        /// Missing keys get defaults: text MISSING, anchor MiddleCenter, font size "42" as a string
        /// and best-fit range [20,42]; Color is copied only when present.
        /// </summary>
        public static Dictionary<string, object> GetDefinition(string elementID, Dictionary<string, object> elementData, string label = null)
        {
            Dictionary<string, object> parsedData = new Dictionary<string, object>
            {
                ["ElementType"] = "GARRAREXText"
            };

            if (elementData.TryGetValue("Text", out object textValue))
            {
                parsedData["Text"] = textValue;
            }
            else
            {
                parsedData["Text"] = "MISSING";
            }

            if (elementData.TryGetValue("TextAnchor", out object anchorValue))
            {
                parsedData["TextAnchor"] = anchorValue;
            }
            else
            {
                parsedData["TextAnchor"] = "MiddleCenter";
            }

            if (elementData.TryGetValue("FontSize", out object sizeValue))
            {
                parsedData["FontSize"] = sizeValue;
            }
            else
            {
                parsedData["FontSize"] = "42";
            }

            if (elementData.TryGetValue("BestFitRange", out object bestFitValue))
            {
                // "20, 42" becomes an int[] of {20, 42}, because int.Parse tolerates surrounding
                // spaces; fewer than two parts throws IndexOutOfRangeException.
                if (!bestFitValue.GetType().IsArray)
                {
                    var array = bestFitValue.ToString().Split(',');
                    bestFitValue = new int[2]
                    {
                        int.Parse(array[0]),
                        int.Parse(array[1])
                    };
                }

                parsedData["BestFitRange"] = bestFitValue;
            }
            else
            {
                parsedData["BestFitRange"] = new int[]
                {
                    20,
                    42
                };
            }

            if (elementData.TryGetValue("Color", out object colorValue))
            {
                parsedData["Color"] = colorValue;
            }

            if (elementData.TryGetValue("TextPadding", out object padding))
            {
                // TextPadding is renamed to Padding in the caller's own dictionary, which is then
                // passed on as the element data.
                elementData["Padding"] = padding;
                elementData.Remove("TextPadding");
            }

            return GetObjectDefinition(GetID(elementID, label, "text"), elementData, parsedData);
        }

        private string ApplyEffect(string text)
        {
            // A lone space is treated like empty text and returned untouched, so it is never
            // rounded, formatted or wrapped in tags.
            if (string.IsNullOrEmpty(text) || text == " ")
            {
                return text;
            }

            if (!string.IsNullOrEmpty(_roundNumber) && double.TryParse(text, out double number))
            {
                // Math.Round rounds half to even, so "2.5" gives "2". Any other mode still
                // truncates through the long cast, so "-3.7" gives "-3". double.TryParse uses the
                // current culture.
                double roundedNumber = _roundNumber switch
                {
                    "floor" => Math.Floor(number),
                    "ceil" => Math.Ceiling(number),
                    "nearest" => Math.Round(number),
                    _ => number
                };
                text = Convert.ToString((long)roundedNumber);
            }

            if (!string.IsNullOrEmpty(_formatNumber))
            {
                // A null User.Locale falls back to en-GB, and GetCultureInfo throws
                // CultureNotFoundException for an unknown name. For example, text 1234 with N2 in
                // en-GB gives 1,234.00, while text that does not parse, such as a tagged string,
                // is left unchanged.
                var culture = System.Globalization.CultureInfo.GetCultureInfo(User.Locale != null ? User.Locale : "en-GB");
                if (decimal.TryParse(text, System.Globalization.NumberStyles.Number, culture, out decimal result))
                {
                    text = result.ToString(_formatNumber, culture);
                }
            }

            // Bold is applied before italic, so with both on the result is <i><b>text</b></i>;
            // text that already contains the tag is not wrapped again.
            if (_boldEffect && !text.Contains("<b>"))
            {
                text = "<b>" + text + "</b>";
            }

            if (_italicEffect && !text.Contains("<i>"))
            {
                text = "<i>" + text + "</i>";
            }

            return text;
        }
    }
}
