/*
 * Wraps a Unity Slider. Element data is parsed into range, value, rounding and direction fields,
 * PopulateComponent pushes them onto the component, and GetDefinition builds the nested slider,
 * background and handle definitions that SliderButtonsElement embeds. Value and NormValue may name
 * data paths, which SetDataPaths records together with the panel's bucket. Bound changes arrive
 * through OnDataEvent and move the component. User changes come from the listener installed on an
 * Action event or from OnStepButtonPress; they are rounded when needed and then go through
 * UpdateSliderValue. That method writes the bound paths, sends a panel response or remote
 * notification, and runs the registered callbacks.
 */
using Cysharp.Text;
using Homebrew.Core;
using Homebrew.Data;
using Homebrew.Responses;
using GARRAREX;
using static GARRAREX.Services;
using GARRAREX.Utils.Extensions;
using System;
using System.Collections.Generic;

using static Homebrew.Core.HomebrewObjectData;
using Slider = UnityEngine.UI.Slider;

namespace Homebrew.Elements
{
    public class SliderElement : AbstractHomebrewFeedbackElement
    {
        // component reference
        private Slider _sliderComponent;
        
        // slider values
        private float _minValue;
        /// <summary>
        /// With no MinValue or MaxValue keys the range is 0 to 1, which are also the bounds the
        /// NormValue parse falls back to.
        /// </summary>
        private float _maxValue                                  = 1f;
        private float _value;
        private float _normValue;
        /// <summary>
        /// -1 turns rounding off; _applyRounding is set only when this is 0 or more and
        /// WholeNumbers is off.
        /// </summary>
        private int   _decimalPlaces = -1;
        private float _minDelta      = 1E-45F;
        private bool  _wholeNumbers;
        
        // new data bucket references for setting up and using data attributes with the slider
        private bool   _applyRounding;
        /// <summary>
        /// Stays null unless Value or NormValue names a data path, and UpdateSliderValue uses that
        /// to choose between writing the bucket and updating the local fields.
        /// </summary>
        private string _bucketName;
        private string _valueDataPath;
        private string _normValueDataPath;

        /// <summary>
        /// Set only by an Action data event, so OnStepButtonPress passes null until such an event
        /// arrives.
        /// </summary>
        private string _actionRef; 
        
        // slider config
        private Slider.Direction _direction;
        /// <summary>
        /// Parsed from FillRectID; GetDefinition never sets it, so a fill rect is linked only when
        /// the data supplies one.
        /// </summary>
        private string _fillRectID;
        private string _handleRectID;

        // callback set by external utility
        private Action<float> _onValueChanged;

        /// <summary>
        /// The component type given to the base is Unity's Slider, which PopulateComponent casts
        /// to.
        /// </summary>
        public SliderElement(string elementID, string parentID, string panelRef, Dictionary<string, object> elementData) : 
            base(elementID, typeof(Slider), parentID, panelRef, elementData)
		{
        }
        
        /// <summary>
        /// Records the data paths before the base parse, so the default Response that SetDataPaths
        /// may add is already in the dictionary when the base reads it.
        /// </summary>
        protected override void ParseElementData(Dictionary<string, object> elementData)
		{
            SetDataPaths(elementData);
            base.ParseElementData(elementData);
        }
        
        /// <summary>
        /// Public so a containing element can bind this slider to its own data, as
        /// SliderButtonsElement does. Only string values that pass ValidDataPath count as paths, so
        /// a plain number leaves the path null. The bucket name is looked up once, and NormValue
        /// reuses the one found for Value.
        /// </summary>
        public void SetDataPaths(Dictionary<string, object> elementData)
        {
            if (elementData.ContainsKey("Value"))
            {
                if (elementData["Value"] is string valuePath && valuePath.ValidDataPath())
                {
                    _valueDataPath = valuePath.CleanDataPath();
                    _bucketName    = Utils.FetchPanelBucketName(PanelRef);
                }
            }
            
            if (elementData.ContainsKey("NormValue"))
            {
                if (elementData["NormValue"] is string normValuePath && normValuePath.ValidDataPath())
                {
                    _normValueDataPath = normValuePath.CleanDataPath();
                    _bucketName    ??= Utils.FetchPanelBucketName(PanelRef);
                }
            }
            
            // Changes the caller's dictionary, so an element with neither Response nor Action ends
            // up with Response "nop".
            if (!elementData.ContainsKey("Response") && !elementData.ContainsKey("Action"))
            {
                elementData["Response"] = "nop";
            }
        }
        
        /// <summary>
        /// After the base accepts a rebinding, the matching path field is updated so later writes
        /// in UpdateSliderValue go to the new path, stored as given without CleanDataPath. Other
        /// attributes change only the base binding.
        /// </summary>
        public override AttributeBinding ReplaceAttributeBinding(string attribute, string dataPath)
        {
            var attributeBinding = base.ReplaceAttributeBinding(attribute, dataPath);
            if (attributeBinding != null)
            {
                switch (attribute)
                {
                    case "Value":
                        _valueDataPath = dataPath;
                        break;
                    
                    case "NormValue":
                        _normValueDataPath = dataPath;
                        break;
                }
            }

            return attributeBinding;
        }

        /// <summary>
        /// Reads the range, value, rounding and rect settings. Data-path handling was done in
        /// SetDataPaths, and Response and Action are not read here.
        /// </summary>
        protected override void SetupElementData(Dictionary<string, object> elementData)
        {
	        foreach (var item in elementData)
	        {
		        var key = item.Key;
		        switch (key)
		        {
			        case "Direction":
				        // Accepts a member name, or an enum value whose ToString gives its name,
				        // as SliderButtonsElement passes.
				        _direction = (Slider.Direction) Enum.Parse(typeof(Slider.Direction), elementData[key].ToString());
				        break;
			        case "MinValue":
				        _minValue = elementData[key].ParseFloatData();
				        break;
			        case "MaxValue":
				        _maxValue = elementData[key].ParseFloatData();
				        break;
			        case "Value":
				        _value = elementData[key].ParseFloatData();
				        break;
			        // Value wins over NormValue; otherwise the fraction is taken over MinValue
			        // (default 0) to MaxValue (default 1).
			        case "NormValue":
				        if (elementData.ContainsKey("Value")) 
				        {
					        break;
				        }
				        var norm = elementData[key].ParseFloatData();
				        var upper = elementData.ContainsKey("MaxValue") ? elementData["MaxValue"].ParseFloatData() : 1;
				        var lower = elementData.ContainsKey("MinValue") ? elementData["MinValue"].ParseFloatData() : 0;
				        _value = lower + norm * (upper - lower);
				        break;
			        case "WholeNumbers":
				        _wholeNumbers = Convert.ToBoolean(elementData[key]);
				        break;
			        case "MinDelta":
				        _minDelta = elementData[key].ParseFloatData();
				        if (_minDelta < float.Epsilon) 
				        {
					        _minDelta = float.Epsilon;
				        }
				        break;
			        case "DecimalPlaces":
				        _decimalPlaces = elementData[key].ParseIntData();
				        break;
			        case "FillRectID":
				        _fillRectID = elementData[key].ToString();
				        break;
			        case "HandleRectID":
				        _handleRectID = elementData[key].ToString();
				        break;
		        }
	        }
        }
        
        /// <summary>
        /// Sets minValue and maxValue before value so Unity clamps the value into the new range:
        /// for example, min 0, max 10 and value 15 leaves the slider at 10. _normValue is then read
        /// back from the component. UpdateElement calls this again to reapply the fields.
        /// </summary>
        public override object PopulateComponent(object componentObject)
        {
            // setup the slider parameters
            _sliderComponent             = (Slider)componentObject;
            _sliderComponent.minValue    = _minValue;
            _sliderComponent.maxValue    = _maxValue;
            _sliderComponent.value       = _value;
            _sliderComponent.wholeNumbers= _wholeNumbers;
            _sliderComponent.direction   = _direction;
            
            // initialise the normalised value
            _normValue = _sliderComponent.normalizedValue;

            // decides if the used values need to go through the rounding process
            _applyRounding = !_wholeNumbers && _decimalPlaces > -1;
            
            // return the component when done
            return _sliderComponent;
        }
        
        public override void SetActive(bool active)
        {
            _sliderComponent.gameObject.SetActive(active);
        }
        
        /// <summary>
        /// Before PopulateComponent has run there is no component, so nothing is pushed.
        /// </summary>
        public override void UpdateElement(Dictionary<string, object> newData)
        {
            base.UpdateElement(newData);
            
            if (_sliderComponent != null)
            {
                PopulateComponent(_sliderComponent);
            }
        }

        /// <summary>
        /// Links fillRect and handleRect to RectTransforms registered on the loaded panel under
        /// cloneID plus the stored ID, so a cloned slider finds its own rects. An empty ID leaves
        /// that rect untouched.
        /// </summary>
        public override void SetComponentsFromIDs(string cloneID = "")
        {
            if (!string.IsNullOrEmpty(_fillRectID))
            {
                _sliderComponent.fillRect = Services.UIManager.HomebrewManager.GetLoadedPanel(PanelRef).References.GetElementOfType<UnityEngine.RectTransform>(cloneID + _fillRectID);
            }

            if (!string.IsNullOrEmpty(_handleRectID))
            {
                _sliderComponent.handleRect = Services.UIManager.HomebrewManager.GetLoadedPanel(PanelRef).References.GetElementOfType<UnityEngine.RectTransform>(cloneID + _handleRectID);
            }
        }
        
        /// <summary>
        /// _value is set before the component because assigning Slider.value fires onValueChanged
        /// when the value changes. The listener then finds no difference from _value, unless
        /// rounding changes it, and does not send it again.
        /// </summary>
        public void SetValue(float value)
        {
            _value                   = value;
            _sliderComponent.value = _value;
            _normValue               = _sliderComponent.normalizedValue;
        }

        private void SetNormValue(float normValue)
        {
            // The value is the fraction over the range, e.g. min 0, max 10 and 0.3 give 3. It is
            // set without firing onValueChanged.
            _normValue                   = normValue;
            // Mathf.Lerp clamps the fraction to 0..1, so 1.5 gives maxValue, and _value is read
            // back from the component afterwards.
            _sliderComponent.SetValueWithoutNotify(UnityEngine.Mathf.Lerp(_sliderComponent.minValue, _sliderComponent.maxValue, _normValue));
            _value                       = _sliderComponent.value;
        }

        /// <summary>
        /// Called by SliderButtonsElement's step handlers, and passes on the last Action reference
        /// and ResponseID.
        /// </summary>
        public void OnStepButtonPress(float value)
        {
            if (_applyRounding)
            {
                // For example, 1.237 with DecimalPlaces 2 gives 1.24. Math.Round accepts 0 to 15
                // digits and throws outside that range.
                value = (float) Math.Round(value, _decimalPlaces);
            }
            
            UpdateSliderValue(value, _actionRef, ResponseID);
        }

        /// <summary>
        /// Bound Value and NormValue changes move the component, and an exact repeat of the current
        /// value is ignored. An Action event stores the reference and reinstalls the change
        /// listener. Anything else goes to the base.
        /// </summary>
        protected override void OnDataEvent(DataEvent dataEvent, string panelID, string bucketName, string attribute, string dataPath, string contextId, object value)
        {
            var processed = false;

            switch (attribute)
            {
                case "Value":
                    var newVal = value.ParseFloatData();
                    if (newVal.Equals(_value))
                    {
                        break;
                    }

                    SetValue(newVal);
                    break;
                
                case "NormValue":
                    var newNorm = value.ParseFloatData();
                    if (newNorm.Equals(_normValue))
                    {
                        break;
                    }

                    SetNormValue(newNorm);
                    break;
                
                case "Action":
                    // A non-string value gives a null reference through as.
                    _actionRef = value as string;
                    ValueChanged(_actionRef);
                    break;
                
                default:
                    processed = true;
                    break;
            }

            if (processed)
            {
                base.OnDataEvent(dataEvent, panelID, bucketName, attribute, dataPath, contextId, value);
            }
        }

        /// <summary>
        /// Callbacks are added with +=, so several can be registered, and each runs at the end of
        /// every UpdateSliderValue with the value sent.
        /// </summary>
        public void SetOnValueChanged(Action<float> action)
        {
            _onValueChanged += action;
        }
        
        /// <summary>
        /// First removes every listener added from code, so repeated Action events replace the
        /// listener instead of stacking. The new listener captures actionRef and the current
        /// ResponseID. It rounds the dragged value, drops changes smaller than MinDelta against
        /// _value, and sends the rest through UpdateSliderValue.
        /// </summary>
        private void ValueChanged(string actionRef)
        {
            var elementID = ResponseID;
            _sliderComponent.onValueChanged.RemoveAllListeners();
            LogService.Log(ZString.Format("Value Changed listener set '{0}' with element ID '{1}'", actionRef, elementID));
            _sliderComponent.onValueChanged.AddListener(value =>
            {
                if (_applyRounding)
                {
                    value = (float) Math.Round(value, _decimalPlaces);
                }

                if (Math.Abs(value - _value) < _minDelta)
                {
                    return;
                }

                UpdateSliderValue(value, actionRef, elementID);
            });
        }
        
        /// <summary>
        /// With rounding on, the component is set to the rounded value without notify, so the
        /// handle shows it and the listener is not re-entered; normValue is then read from the
        /// component. With a bucket, the value goes to whichever paths exist, and _value and
        /// _normValue change only later through OnDataEvent. Without one, the local fields are
        /// updated here. Configured Responses are then processed; if there are none, the action
        /// reference goes to the remote with slider_value and slider_norm_value.
        /// </summary>
        private void UpdateSliderValue(float value, string actionRef, string elementID)
        {
            if (_applyRounding)
            {
                _sliderComponent.SetValueWithoutNotify(value);
            }
            
            var normValue = _sliderComponent.normalizedValue;
            
            // save the values in the local data bucket if valid
            if (_bucketName != null)
            {
                var bucket = Services.UIManager.HomebrewManager.DataBucketController.GetBucket(_bucketName);
                if (_valueDataPath != null)
                {
                    // A null bucket skips the write.
                    bucket?.AddOrReplace(_valueDataPath, value);
                }
                if (_normValueDataPath != null)
                {
                    bucket?.AddOrReplace(_normValueDataPath, normValue);
                }
            }
            else    // no bucket name so no issues using local values
            {
                // update the local values
                _value = value;
                _normValue = normValue;
            }

            if (Responses != null)
            {
                PanelResponse.ProcessPanelResponse(Responses, actionRef, elementID, PanelRef, DataPathIndex);
            }
            else
            {
                var argsData = new Dictionary<string, object>
                {
                    {"slider_value", value},
                    {"slider_norm_value", normValue}
                };
            
                Services.LifeClient.NotifyRemote(actionRef, Utils.CreateNotifyServerPayload(elementID, PanelRef, null, argsData));
            }
            
            _onValueChanged?.Invoke(value);
        }

        /// <summary>
        /// Nests three definitions: the slider object, with ID elementID + "_slider", holds a
        /// background image, which holds the handle image. Any key present in elementData replaces
        /// a default, even when its value is null. HandleRectID is set to the handle's ID, which
        /// SetComponentsFromIDs uses to link handleRect. The label affects only the handle ID; the
        /// background ID comes from elementID alone.
        /// </summary>
        public static Dictionary<string, object> GetDefinition(string elementID, Dictionary<string, object> elementData, string label = null)
        {
           // Image definition for slider handle
			var handleElementData = new Dictionary<string, object>
			{
				["ElementType"]   = "GARRAREXImage",
				["ImagePath"]     = "Common/roundcorner_30pt",
				["Color"]         = "#ffffff",
				["RaycastTarget"] = true
			};
			if (elementData.TryGetValue("HandleImagePath", out var handleImagePath))
			{
				handleElementData["ImagePath"] = handleImagePath;
			}
			if (elementData.TryGetValue("HandleColor", out var handleColor))
			{
				handleElementData["Color"] = handleColor;
			}
			var handleObjectData     = new Dictionary<string, object>();
			if (elementData.TryGetValue("HandleWidth", out var handleWidth))
			{
				handleObjectData["Width"] = handleWidth;
			}
			if (elementData.TryGetValue("HandleHeight", out var handleHeight))
			{
				handleObjectData["Height"] = handleHeight;
			}

			var handleId   = GetID(elementID, label, "_slider_handle");
			var handleRect = GetObjectDefinition(handleId, handleObjectData, handleElementData);

			// Image definition for slider background
			var backgroundElementData = new Dictionary<string, object>
			{
				["ElementType"]    = "GARRAREXImageGradient",
				["ImagePath"]      = "Common/button",
				["Color"]          = "#FFFFFF",
				["ColorGradient"]  = "Color:(255,255,255,255)Stop:0.0|Color:(255,255,255,255)|Direction:Down",
				["Children"]       = new[] { handleRect }
			};
			if (elementData.TryGetValue("BackgroundImagePath", out var backgroundImagePath))
			{
				backgroundElementData["ImagePath"] = backgroundImagePath;
			}
			if (elementData.TryGetValue("BackgroundColor", out var backgroundColor))
			{
				backgroundElementData["Color"] = backgroundColor;
			}
			if (elementData.TryGetValue("ColorGradient", out var colorGradient))
			{
				backgroundElementData["ColorGradient"] = colorGradient;
			}
			if (elementData.TryGetValue("BackgroundWidth", out var backgroundWidth))
			{
				backgroundElementData["Width"] = backgroundWidth;
			}
			if (elementData.TryGetValue("BackgroundHeight", out var backgroundHeight))
			{
				backgroundElementData["Height"] = backgroundHeight;
			}

			var backgroundId   = $"{elementID}_slider_background";
			var backgroundRect = GARRAREXImageElement.GetDefinition(backgroundId, backgroundElementData);

			// Slider definition hooking stuff together
			var sliderComponentDefinition = new Dictionary<string, object>
			{
				["ElementType"] = "Slider",
				["HandleRectID"]   = handleId,
			};
			// Only these keys reach the component definition, and a missing one leaves its field
			// default in SetupElementData.
			if (elementData.TryGetValue("MaxValue", out var maxValue))           sliderComponentDefinition["MaxValue"] = maxValue;
			if (elementData.TryGetValue("MinValue", out var minValue))           sliderComponentDefinition["MinValue"] = minValue;
			if (elementData.TryGetValue("WholeNumbers", out var wholeNumbers))   sliderComponentDefinition["WholeNumbers"] = wholeNumbers;
			if (elementData.TryGetValue("MinDelta", out var minDelta))           sliderComponentDefinition["MinDelta"] = minDelta;
			if (elementData.TryGetValue("DecimalPlaces", out var decimalPlaces)) sliderComponentDefinition["DecimalPlaces"] = decimalPlaces;
			if (elementData.TryGetValue("Direction", out var direction))         sliderComponentDefinition["Direction"] = direction;
			if (elementData.TryGetValue("Response", out var response))           sliderComponentDefinition["Response"] = response;
			// Action is copied only when it is a string.
			if (elementData.TryGetValue("Action", out var action) && action is string)             sliderComponentDefinition["Action"]   = action;
			
			var sliderObjectData = new Dictionary<string, object>
			{
				["Children"] = new[] { backgroundRect }
			};
			// Size, rotation and offset apply to the outer slider object, not to the background
			// inside it.
			if (elementData.TryGetValue("Width", out var width))       sliderObjectData["Width"] = width;
			if (elementData.TryGetValue("Height", out var height))     sliderObjectData["Height"] = height;
			if (elementData.TryGetValue("Rotation", out var rotation)) sliderObjectData["Rotation"] = rotation;
			if (elementData.TryGetValue("PositionOffset", out var positionOffset)) sliderObjectData["PositionOffset"] = positionOffset;
			return GetObjectDefinition(elementID + "_slider", sliderObjectData, sliderComponentDefinition);
        }
    }
}
