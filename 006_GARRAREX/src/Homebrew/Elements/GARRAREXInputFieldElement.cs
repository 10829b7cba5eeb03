/*
 * Binds a homebrew panel definition to an LKWDTMPInputField. SetupElementData and ParseElementData
 * turn element data into settings and a bucket binding. PopulateComponent captures the component,
 * and SetComponentsFromIDs then pushes the settings into it and records its child objects. Data
 * events update the text, placeholder and character limit, or install the end-edit action. That
 * action trims the text if asked, stores it in the panel's data bucket (typed as int, float or
 * string by ContentType), sends an "input_value" payload through panel responses or a remote
 * notify, and then invokes the submit callbacks. GetDefinition separately builds a definition
 * dictionary from a subset of keys.
 */
using Cysharp.Text;
using Homebrew.Components;
using Homebrew.Core;
using Homebrew.Data;
using UnityEngine;
using System;
using System.Collections.Generic;
using Homebrew.Animations;
using Homebrew.Layouts;
using GARRAREX;
using GARRAREX.UI.Components;
using UnityEngine.UI;
using Homebrew.Responses;
using static GARRAREX.Services;
using GARRAREX.Utils.Extensions;
using TMPro;
using UnityEngine.Events;
using Debug = UnityEngine.Debug;

//	Homebrew element for the input field
//	The input field allows an adventurer to input text and view it in the game
namespace Homebrew.Elements
{
    public class GARRAREXInputFieldElement : AbstractHomebrewFeedbackElement
    {
        //	The most important part, the actual text the adventurer inputs
        public string Text { get; private set; } = "";

        //Content Settings
        public int FontSize { get; private set; } = 40;
        public Vector2 BestFitRange { get; private set; } = Vector2.zero;
        /// <summary>
        /// Compares only the truncated integer parts, so (12.7, 12.2) gives 12 and 12 and no
        /// auto-size. The default Vector2.zero also means no auto-size, while a range such as (12,
        /// 40) turns it on.
        /// </summary>
        public bool AutoSize => ((int)BestFitRange.x != (int)BestFitRange.y);
        public Color TextColor { get; private set; } = Color.clear;
        public string PlaceholderText { get; private set; }  = "";
        public Selectable.Transition Transition { get; set; }
        public bool Interactable { get; set; } = true;
        public Navigation.Mode NavigationMode { get; set; } = Navigation.Mode.Automatic;
        
        /// <summary>
        /// Stays at 10 when the "CharacterLimit" entry is a data path, because SetupElementData
        /// only applies literal limits. A bound limit arrives later through OnDataEvent.
        /// </summary>
        public int CharacterLimit { get; set; } = 10;
        public UnityEngine.UI.InputField.ContentType ContentType { get; set; }
        public UnityEngine.UI.InputField.LineType LineType { get; set; }

        //Caret Settings
        public Color BackgroundColor { get; private set; } = Color.clear;
        public float BlinkRate { get; set; } = 0.85F;
        public int CaretWidth { get; set; } = 1;
        public bool UseCaretColor { get; set; }
        public Color CustomCaratColor { get; set; } = Color.white;

        //Selection Settings
        public Color SelectionColor { get; set; } = Color.white;

        //Target Graphic
        public Graphic TargetGraphic { get; set; }
        
        //Other
        public GameObject TextObject { get; set; }
        public GameObject PlaceholderObject { get; set; }

        /// <summary>
        /// Recorded in SetComponentsFromIDs together with TextObject and PlaceholderObject so that
        /// ResetComponent can destroy all three.
        /// </summary>
        private GameObject TextViewportObject { get; set; }

        private LKWDTMPInputField _inputField;

        /// <summary>
        /// Set together in ParseElementData, and only when "Input" holds a valid data path.
        /// ReplaceAttributeBinding can later change the path but never the bucket name. The
        /// end-edit listener writes to a bucket only when both are non-null.
        /// </summary>
        private string _inputDataPath;
        private string _bucketName;
        
        /// <summary>
        /// Read by SetText and by the end-edit listener. SetupElementData applies keys in
        /// dictionary order, so if "Input" comes before "Trim", the initial text is stored
        /// untrimmed.
        /// </summary>
        private bool _trimWhitespace;

        /// <summary>
        /// Multicast delegate. SetOnSubmit appends with +=, so registering the same handler twice
        /// invokes it twice per submit.
        /// </summary>
        private Action<string> _onSubmit;

        public GARRAREXInputFieldElement(string elementID, string parentID, string panelRef, Dictionary<string, object> elementData = null)
            : base(elementID, typeof(LKWDTMPInputField), parentID, panelRef, elementData)
        {
        }

        protected override void ParseElementData(Dictionary<string, object> elementData)
        {
            // Reads the "Input" binding before handing the data to the base parser. A non-string
            // or invalid path leaves both binding fields null.
            if (elementData.TryGetValue("Input", out var dataPathObj))
            {
                if (dataPathObj is string dataPath && Homebrew.Core.Utils.ValidDataPath(dataPath))
                {
                    _inputDataPath = Homebrew.Core.Utils.CleanDataPath(dataPath);
                    _bucketName = Utils.FetchPanelBucketName(PanelRef);
                }
            }

            base.ParseElementData(elementData);
        }

        /// <summary>
        /// When the base accepts the new binding and the attribute is "Input", this stores the path
        /// as given, without the CleanDataPath step that ParseElementData applies. The bucket name
        /// is left as it was.
        /// </summary>
        public override AttributeBinding ReplaceAttributeBinding(string attribute, string dataPath)
        {
            AttributeBinding binding = base.ReplaceAttributeBinding(attribute, dataPath);
            if (binding != null)
            {
                //	Set our respective values
                if (attribute == "Input")
                {
                    _inputDataPath = dataPath;
                }
            }
            return binding;
        }

        /// <summary>
        /// Applies each recognised key in turn and ignores unknown keys. Enum.Parse throws on a
        /// name that is not a member of the target enum, and the Convert calls throw on values they
        /// cannot convert.
        /// </summary>
        protected override void SetupElementData(Dictionary<string, object> elementData)
        {
            foreach (KeyValuePair<string, object> entry in elementData)
            {
                string key = entry.Key;

                //	Content Settings
                if (key == "Interactable")
                    Interactable = Convert.ToBoolean(elementData["Interactable"]);
                else if (key == "Input")
                    SetText(elementData["Input"]);
                else if (key == "FontSize")
                    FontSize = Convert.ToInt32(elementData["FontSize"]);
                else if (key == "BestFitRange")
                    BestFitRange = ParseTextSize(elementData["BestFitRange"]);
                else if (key == "TextColor")
                    TextColor = HelperFunctions.ParseColorData(elementData["TextColor"]);
                else if (key == "Placeholder")
                    PlaceholderText = elementData["Placeholder"].ToString();
                else if (key == "CharacterLimit")
                {
                    // Only a literal limit is applied here. A data-path string leaves the current
                    // value in place.
                    if (!Homebrew.Core.Utils.ValidDataPath(elementData["CharacterLimit"]))
                        CharacterLimit = Convert.ToInt32(elementData["CharacterLimit"]);
                }
                else if (key == "Transition")
                    Transition = (Selectable.Transition)Enum.Parse(typeof(Selectable.Transition), elementData["Transition"].ToString());
                else if (key == "Navigation")
                    NavigationMode = (Navigation.Mode)Enum.Parse(typeof(Navigation.Mode), elementData["Navigation"].ToString());
                else if (key == "ContentType")
                    ContentType = (UnityEngine.UI.InputField.ContentType)Enum.Parse(typeof(UnityEngine.UI.InputField.ContentType), elementData["ContentType"].ToString());
                else if (key == "LineType")
                    LineType = (UnityEngine.UI.InputField.LineType)Enum.Parse(typeof(UnityEngine.UI.InputField.LineType), elementData["LineType"].ToString());

                //	Caret Settings
                else if (key == "BackgroundColor")
                    BackgroundColor = HelperFunctions.ParseColorData(elementData["BackgroundColor"]);
                else if (key == "BlinkRate")
                    BlinkRate = Convert.ToSingle(elementData["BlinkRate"]);
                else if (key == "CaretWidth")
                    CaretWidth = Convert.ToInt32(elementData["CaretWidth"]);
                else if (key == "UseCustomCaretColor")
                    UseCaretColor = Convert.ToBoolean(elementData["UseCustomCaretColor"]);
                else if (key == "CustomCaretColor")
                    CustomCaratColor = HelperFunctions.ParseColorData(elementData["CustomCaretColor"]);

                //	Selection Settings
                else if (key == "SelectionColor")
                    SelectionColor = HelperFunctions.ParseColorData(elementData["SelectionColor"]);

                // Trim whitespace
                else if (key == "Trim")
                {
	                _trimWhitespace = Convert.ToBoolean(elementData["Trim"]);
                }
                
            }
        }

        //	Parsing the best fit range data
        private static Vector2 ParseTextSize(object bestFitData)
        {
            //	Arg is a vector2
            if (bestFitData is Vector2 vec)
                return vec;

            //	Arg is an array of ints
            int[] values = (int[])bestFitData;
            // A Vector2 passes through unchanged. Anything else must be an int array, for example
            // [12, 40] gives (12, 40); other types throw InvalidCastException.
            return new Vector2(values[0], values[1]);
        }

        /// <summary>
        /// Relies on PopulateComponent having already set _inputField, since the lines after the
        /// base call dereference it.
        /// </summary>
        public override void SetComponentsFromIDs(string cloneID = "")
        {
            base.SetComponentsFromIDs(cloneID);

            _inputField.SetHomebrewValues(this);

            // Keeps the text, placeholder and viewport child objects so that ResetComponent can
            // destroy them later.
            TextObject = _inputField.textComponent.gameObject;
            PlaceholderObject = _inputField.placeholder.gameObject;
            TextViewportObject = _inputField.textViewport.gameObject;
        }

        public override object PopulateComponent(object componentObject)
        {
            _inputField = (LKWDTMPInputField)componentObject;
            return _inputField;
        }

        public override void SetActive(bool active)
        {
            _inputField.gameObject.SetActive(active);
        }

        /// <summary>
        /// Ignores the componentObject argument and works on the currently captured field. It
        /// destroys only the three recorded child objects, not the input field itself.
        /// </summary>
        public override void ResetComponent(object componentObject)
        {
            if (_inputField != null)
            {
                if (TextObject != null)
                    UnityEngine.Object.Destroy(TextObject);

                if (PlaceholderObject != null)
                    UnityEngine.Object.Destroy(PlaceholderObject);

                if (TextViewportObject != null)
                    UnityEngine.Object.Destroy(TextViewportObject);
            }
        }

        /// <summary>
        /// Re-populating with the same component only reassigns _inputField. It does not call
        /// SetHomebrewValues again.
        /// </summary>
        public override void UpdateElement(Dictionary<string, object> newData)
        {
            base.UpdateElement(newData);

            if (_inputField != null)
            {
                PopulateComponent(_inputField);
            }
        }

        /// <summary>
        /// Called for the "Action" and "SubmitAction" data events. RemoveAllListeners first ensures
        /// that only the latest action handles onEndEdit, so the last event received wins.
        /// </summary>
        private void ButtonAction(string actionRef)
        {
            var elementID = ResponseID;
            LogService.Log(ZString.Format("Input field button action '{0}' with element ID '{1}'", actionRef, elementID));

            _inputField.onEndEdit.RemoveAllListeners();
            _inputField.onEndEdit.AddListener(inputValue =>
            {
	            // Trimming happens before UpdateInputValue, so the bucket, the payload and the
	            // submit callbacks all receive the trimmed text.
	            if (_trimWhitespace)
	            {
		            inputValue = inputValue.Trim();
	            }
	            
	            // Nothing is stored, sent or invoked unless UpdateInputValue returns true for the
	            // new value.
	            if (_inputField.UpdateInputValue(inputValue))
                {
                    //	Update respective bucket that is bound to this element
                    if (_inputDataPath != null && _bucketName != null)
                    {
                        // The bucket is looked up on every submit rather than cached. A missing
                        // bucket is logged, but the remote notification below still goes out.
                        DataBucket bucket = UIManager.HomebrewManager.DataBucketController.GetBucket(_bucketName);
                        if (bucket == null)
                            LogService.LogError(ZString.Format("Homebrew input text field '{0}' couldn't set input value as panel data bucket '{1}' was not found", elementID, _bucketName));
                        else if (ContentType == UnityEngine.UI.InputField.ContentType.IntegerNumber || ContentType == UnityEngine.UI.InputField.ContentType.Pin) // number requires specifically parsing as an integer!
                        {
                            // Empty numeric input becomes int.MinValue, for example -2147483648.
                            // Other text that does not parse as an integer, such as "-", is treated
                            // the same.
                            inputValue = !int.TryParse(inputValue, out _) ? int.MinValue.ToString() : inputValue;
                            // Valid text such as "42" is stored as the int 42, and the sentinel
                            // string converts back to int.MinValue.
                            bucket.AddOrReplace(_inputDataPath, Convert.ToInt32(inputValue));
                        }
                        else if (ContentType == UnityEngine.UI.InputField.ContentType.DecimalNumber)  // decimal requires specifically parsing as a float!
                        {
                            // Empty or unparsable decimal input becomes float.MinValue, round-tripped
                            // through its string form.
                            inputValue = !float.TryParse(inputValue, out _) ? float.MinValue.ToString() : inputValue;
                            bucket.AddOrReplace(_inputDataPath, Convert.ToSingle(inputValue));
                        }
                        else
                            bucket.AddOrReplace(_inputDataPath, inputValue);
                    }
                    
                    // notify remote
                    var data = new Dictionary<string, object>();
                    // ensure numbers are parsed as a number!
                    if (ContentType == UnityEngine.UI.InputField.ContentType.IntegerNumber || ContentType == UnityEngine.UI.InputField.ContentType.Pin)
                    {
                        // This repeats the parse check because the bucket step is skipped when no
                        // data path is bound.
                        inputValue = !int.TryParse(inputValue, out _) ? int.MinValue.ToString() : inputValue;
                        data.Add("input_value", Convert.ToInt32(inputValue));
                    }
                    else if (ContentType == UnityEngine.UI.InputField.ContentType.DecimalNumber)
                    {
                        inputValue = !float.TryParse(inputValue, out _) ? float.MinValue.ToString() : inputValue;
                        data.Add("input_value", Convert.ToSingle(inputValue));
                    }
                    else
                    {
                        data.Add("input_value", inputValue);
                    }
                    // Exactly one notification route is taken. Configured responses go through
                    // ProcessPanelResponse with the data path index; otherwise a payload built
                    // from the element ID, panel and data is sent with NotifyRemote.
                    if (Responses != null)
                    {
                        LogService.Log(ZString.Format("Button response with element ID '{0}'", elementID));
                        PanelResponse.ProcessPanelResponse(Responses, actionRef, elementID, PanelRef, DataPathIndex, data);
                    }
                    else
                    {
                        LogService.Log(ZString.Format("Button action with element ID '{0}'", elementID));
                        Services.LifeClient.NotifyRemote(actionRef, Utils.CreateNotifyServerPayload(elementID, PanelRef, null, data));
                    }
                    // Receives the final string, which may have been trimmed or replaced by a
                    // sentinel. For example, empty integer input arrives as "-2147483648".
                    _onSubmit?.Invoke(inputValue);
                }
            });
        }

        public void SetOnSubmit(Action<string> action)
        {
	        _onSubmit += action;
        }

        //	Textual setup functions to make things cleaner
        public void SetText(object value)
        {
            // Convert.ToString turns a null object into an empty string. After unescaping, the
            // change check compares against the untrimmed value, so with trimming on, an incoming
            // " abc" differs from a stored "abc" and is applied again as "abc".
            string textValue = Convert.ToString(value);
            textValue = LifeCompression.UnescapeUTF16(textValue);
            if (Text != textValue)
            {
                Text = textValue;
                if (_trimWhitespace)
                {
	                Text = Text.Trim();
                }
                // Before PopulateComponent runs, only Text is stored; the field receives the value
                // once it exists and the text changes again.
                if (_inputField != null)
                {
	                _inputField.text = Text;
	                _inputField.UpdateInputValue(Text);
                }
            }
        }

        protected override void OnDataEvent(DataEvent dataEvent, string panelID, string bucketName, string attribute, string dataPath, string contextId, object value)
        {
	        bool notHandled = false;
            switch (attribute)
            {
                case "Input":
                    // A null value shows the literal "MISSING" instead of clearing the field.
                    SetText(value?.ToString() ?? "MISSING");
                    break;
                case "Placeholder":
                    PlaceholderText = value?.ToString() ?? "";
                    // Writes straight to the component, so this event assumes PopulateComponent
                    // has already run.
                    _inputField.PlaceholderTextComponent.text = PlaceholderText;
                    break;
                case "CharacterLimit":
                    // A null limit leaves both the stored limit and the component unchanged.
                    if (value != null)
                    {
                        CharacterLimit = Convert.ToInt32(value);
                        _inputField.characterLimit = CharacterLimit;
                    }
                    break;
                case "SubmitAction":
                case "Action":
	                string action = value?.ToString();
	                ButtonAction(action);
	                break;
	            default:
		            notHandled = true;
		            break;
            }

            // Any attribute not handled above falls through to the base handler.
            if (notHandled)
            {
	            base.OnDataEvent(dataEvent, panelID, bucketName, attribute, dataPath, contextId, value);
            }
        }

        /// <summary>
        /// Copies only the listed keys when they are present. "Action" is copied only when it is a
        /// string. The key names differ from those SetupElementData reads, for example
        /// "PlaceholderText" here versus "Placeholder" there. The ID comes from GetID with an
        /// "input" prefix and the optional label, and GetObjectDefinition receives the ID, the
        /// original data and this dictionary.
        /// </summary>
        public static Dictionary<string, object> GetDefinition(
            string elementID,
            Dictionary<string, object> elementData,
            string label = null)
        {
            var def = new Dictionary<string, object>
            {
                { "ElementType", "GARRAREXInputField" },
            };

            if ( elementData.TryGetValue("TextAnchor", out object textAnchor) )
            {
                def[ "TextAnchor" ] = textAnchor;
            }

            if (elementData.TryGetValue("Response", out object response))
            {
                def["Response"] = response;
            }

            if ( elementData.TryGetValue("PlaceholderText", out object placeholderText) )
            {
                def[ "PlaceholderText" ] = placeholderText;
            }

            if ( elementData.TryGetValue("BestFitRange", out object bestFitRange) )
            {
                def[ "BestFitRange" ] = bestFitRange;
            }

            if ( elementData.TryGetValue("CharacterLimit", out object characterLimit) )
            {
                def[ "CharacterLimit" ] = characterLimit;
            }

            if (elementData.TryGetValue("Action", out object action) && action is string actionRef) {
                def["Action"] = actionRef;
            }

            if ( elementData.TryGetValue("BackgroundColor", out object backgroundColor) )
            {
                def[ "BackgroundColor" ] = backgroundColor;
            }

            if ( elementData.TryGetValue("TextColor", out object textColor) )
            {
                def[ "TextColor" ] = textColor;
            }


            var id = GetID(elementID, label, "input");
            return GetObjectDefinition(id, elementData, def);
        }
    }
}
