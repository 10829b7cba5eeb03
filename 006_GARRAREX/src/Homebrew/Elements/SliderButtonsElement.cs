/*
 * Builds a composite slider: a horizontal layout that holds a decrement button, an inner
 * SliderElement and an increment button, with each button sitting on its own background image.
 * ParseElementData reads the slider, handle, background and step settings into fields.
 * SetupElementData reads only those fields, so it uses the parsed values or the field defaults.
 * From them it builds nested definitions, creates the layout object, finds the inner slider and
 * both buttons by ID, and hooks the buttons to StepDecrement and StepIncrement. The step handlers
 * work from this element's _value and range, which OnDataEvent keeps current, and pass the result
 * to the inner slider's OnStepButtonPress.
 */
using Cysharp.Text;
using Homebrew.Core;
using Homebrew.Data;
using Homebrew.Responses;
using GARRAREX;
using GARRAREX.Utils.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

using static Homebrew.Core.HomebrewObjectData;
using Slider = UnityEngine.UI.Slider;

namespace Homebrew.Elements
{
    /// <summary>
    /// Implements a slider with custom style and extra step actions, using a slider, layout and image elements.
    /// Follows the general guidelines of the stock Unity Slider element styling, excluding Fill.
    /// </summary>
    public class SliderButtonsElement : AbstractHomebrewFeedbackElement
    {
        // used to identify the increment and decrement clones
        private const string CLONE_ID_INCREMENT = "increment";
        private const string CLONE_ID_DECREMENT = "decrement";
        
        // component references
        private SliderButtonsComponent _sliderButtonsComponent;
        private SliderElement _sliderElement;
        private GARRAREXButtonElement _stepDecrementButton;   // down button at the start
        private GARRAREXButtonElement _stepIncrementButton;   // up button at the end
        
        // slider values
        private float _minValue;
        /// <summary>
        /// With no MinValue or MaxValue keys the range is 0 to 1, which are the same bounds the
        /// NormValue case falls back to.
        /// </summary>
        private float _maxValue                                  = 1f;
        private float _value;
        private float _normValue;
        /// <summary>
        /// -1 turns rounding off; the inner slider rounds only when this is 0 or more and
        /// WholeNumbers is off.
        /// </summary>
        private int   _decimalPlaces = -1;
        /// <summary>
        /// This is float.Epsilon, the smallest positive float, so with the default a step is
        /// skipped only when its change is exactly zero.
        /// </summary>
        private float _minDelta      = 1E-45F;
        private bool  _wholeNumbers;
        
        private UnityEngine.UI.Slider.Direction _direction;
        
        /// <summary>
        /// Passed unchanged into the inner slider's definition, which copies it to the slider
        /// component.
        /// </summary>
        private string _response;
        
        // slider handle styled to fit inside background
        private string _handleWidth;
        private string _handleHeight;
        private string _handleImagePath;
        private string _handleColour;
        
        // slider background
        private string _backgroundImagePath;
        private string _backgroundColour;
        
        // step buttons
        private string _stepBtnWidth                         = "60";
        private string _stepBtnHeight                        = "60";
        private string _stepIconSize                         = "38";
        /// <summary>
        /// Used as given for the increment background; SetupElementData derives the decrement
        /// background's offset from it with X negated.
        /// </summary>
        private string _stepPositionOffset                   = "0,0";
        private string _stepIncrementIconImage               = "Common/increase";
        private string _stepDecrementIconImage               = "Common/decrease";
        private string _stepIconColour                       = "#000000";
        private string _stepBackgroundImage                  = "Common/bubble";
        private string _stepBackgroundColour                 = "#FFFFFF";
        /// <summary>
        /// Defaults to 0, and a zero step with _value inside the range gives a change of 0, so both
        /// buttons do nothing unless StepAmount is set.
        /// </summary>
        private float  _stepAmount;

        /// <summary>
        /// elementData may be omitted; the component type given to the base is
        /// SliderButtonsComponent, which PopulateComponent later casts back to.
        /// </summary>
        public SliderButtonsElement(string elementID, string parentID, string panelRef, Dictionary<string, object> elementData = null) :
			base(elementID, typeof(SliderButtonsComponent), parentID, panelRef, elementData)
		{
        }
        
        /// <summary>
        /// Copies each recognised key into its field and ignores unknown keys. The whole dictionary
        /// still reaches the base parse at the end. Numbers go through ParseFloatData or
        /// ParseIntData, and the style keys are kept as strings.
        /// </summary>
        protected override void ParseElementData(Dictionary<string, object> elementData)
		{
            foreach (var item in elementData) 
            {
                var key = item.Key;
                switch (key)
                {
                    case "Direction":
						// Parsed by the member name of Unity's Slider.Direction, and Enum.Parse
						// throws on a name it cannot match.
						_direction = (Slider.Direction)Enum.Parse(typeof(Slider.Direction), elementData[key].ToString());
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
					// Value wins over NormValue whatever the key order. Otherwise the value is the
					// fraction of the range from MinValue (0 when absent) to MaxValue (1 when
					// absent), e.g. NormValue 0.25 with MinValue 4 and MaxValue 8 gives 5.
					case "NormValue":
						if (elementData.ContainsKey("Value")) 
						{
							break;
						}
						var norm  = elementData[key].ParseFloatData();
						var upper = elementData.ContainsKey("MaxValue") ? elementData["MaxValue"].ParseFloatData() : 1;
						var lower = elementData.ContainsKey("MinValue") ? elementData["MinValue"].ParseFloatData() : 0;
						_value = lower + norm * (upper - lower);
						break;
					case "WholeNumbers":
						// Convert.ToBoolean accepts a bool, a number (where non-zero is true) or a
						// "true"/"false" string in any case.
						_wholeNumbers = Convert.ToBoolean(elementData[key]);
						break;
					case "MinDelta":
						_minDelta = item.Value.ParseFloatData();
						// Values below float.Epsilon, including 0 and negatives, are raised to it,
						// so the step check always compares against a positive threshold.
						if (_minDelta < float.Epsilon) 
						{
							_minDelta = float.Epsilon;
						}
						break;
					case "DecimalPlaces":
						_decimalPlaces = elementData[key].ParseIntData();
						break;
					case "Response":
						_response = elementData[key].ToString();
						break;
					case "HandleHeight":
						_handleHeight = elementData[key].ToString();
						break;
					case "HandleWidth":
						_handleWidth = elementData[key].ToString();
						break;
					case "HandleImagePath":
						_handleImagePath = elementData[key].ToString();
						break;
					case "HandleColor":
						_handleColour = elementData[key].ToString();
						break;
					case "BackgroundImagePath":
						_backgroundImagePath = elementData[key].ToString();
						break;
					case "BackgroundColor":
						_backgroundColour = elementData[key].ToString();
						break;
                    case "StepAmount":
                        _stepAmount = elementData[key].ParseFloatData();
                        break;
                    case "StepBtnWidth":
                        _stepBtnWidth = elementData[key].ToString();
                        break;
                    case "StepBtnHeight":
                        _stepBtnHeight = elementData[key].ToString();
                        break;
                    case "StepIconSize":
                        _stepIconSize = elementData[key].ToString();
                        break;
                    case "StepPositionOffset":
		                _stepPositionOffset  = elementData[key].ToString();
                        break;
                    case "StepIncrementIconImage":
		                _stepIncrementIconImage = elementData[key].ToString();
                        break;
                    case "StepDecrementIconImage":
		                _stepDecrementIconImage = elementData[key].ToString();
                        break;
                    case "StepIconColour":
		                _stepIconColour = elementData[key].ToString();
                        break;
                    case "StepBackgroundColour":
		                _stepBackgroundColour = elementData[key].ToString();
                        break;
                }
            }

            // Runs after the fields are set, and no keys are removed, so the base sees the same
            // dictionary.
            base.ParseElementData(elementData);
        }
        
        /// <summary>
        /// SetupElementData binds the inner slider to this element's data paths. A rebinding that
        /// the base accepts is therefore repeated on the inner slider through the loaded panel.
        /// When the base returns null, nothing is forwarded.
        /// </summary>
        public override AttributeBinding ReplaceAttributeBinding(string attribute, string dataPath)
        {
            var attributeBinding = base.ReplaceAttributeBinding(attribute, dataPath);
            if (attributeBinding != null)
            {
                Services.UIManager.HomebrewManager.GetLoadedPanel(PanelRef).ReplaceAttributeBinding(_sliderElement.ElementID, attribute, dataPath);
            }

            return attributeBinding;
        }

        /// <summary>
        /// Builds the definitions from the inside out: an icon, then an image button, then a
        /// background image for each side, then the slider, and last a horizontal layout whose
        /// children run decrement, slider, increment. The layout becomes the single macro object,
        /// and the lookups that follow run on it.
        /// </summary>
        protected override void SetupElementData(Dictionary<string, object> elementData)
        {
			MacroObjects = new List<HomebrewObjectData>();

            // Used for the decrement side, and stays "0,0" when StepPositionOffset is empty.
            string buttonsPositionOffset = "0,0";
            // buttons to start sides so need to convert the offset
            if (_stepPositionOffset.IsNotNullOrEmpty())
            {
                var positionOffset = _stepPositionOffset.Split(',');
                // Only the X part is negated, so the decrement button at the opposite end mirrors
                // the increment offset: "12%,4" becomes "-12%,4" and "12,4" becomes "-12,4". The
                // string must contain a comma and an integer X, with or without %.
                positionOffset[0] = (positionOffset[0].Replace("%", "").ToInt32() * -1).ToString() + (positionOffset[0].Contains("%") ? "%" : "");
                // Anything after a second comma is dropped, e.g. "5,6,7" becomes "-5,6".
                buttonsPositionOffset = positionOffset[0] + "," + positionOffset[1];
            }

            // The two icon definitions differ only in ImagePath, and both use StepIconSize for
            // width and height, so the icon is square.
            var incrementIconDefinition = new Dictionary<string, object>
            {
                ["ImagePath"] = _stepIncrementIconImage,
                ["Color"]     = _stepIconColour,
                ["Width"]     = _stepIconSize,
                ["Height"]    = _stepIconSize,
            };
            
            var decrementIconDefinition = new Dictionary<string, object>
            {
                ["ImagePath"] = _stepDecrementIconImage,
                ["Color"]     = _stepIconColour,
                ["Width"]     = _stepIconSize,
                ["Height"]    = _stepIconSize,
            };
            
            // create the icons as clones of defined elements via ImageButtonElement helper function
            var incrementButtonDefinition = ImageButtonElement.GetDefinition(ElementID, incrementIconDefinition, CLONE_ID_INCREMENT);
            // The generated ID is kept so the built button can be found again in the loop at the
            // end of this method.
            var incrementButtonId         = incrementButtonDefinition["ID"].ToString();
            
            var decrementButtonDefinition = ImageButtonElement.GetDefinition(ElementID, decrementIconDefinition, CLONE_ID_DECREMENT);
            var decrementButtonId         = decrementButtonDefinition["ID"].ToString();
            
            // The background carries the button as its child along with the position offset, so
            // the offset moves background and icon together.
            var decrementBtnBgDefinition = new Dictionary<string, object>
            {
                ["ImagePath"] = _stepBackgroundImage,
                ["Color"]     = _stepBackgroundColour,
                ["Width"]     = _stepBtnWidth,
                ["Height"]    = _stepBtnHeight,
                ["Children"]  = new[]
                {
                    decrementButtonDefinition
                },
                ["PositionOffset"] = buttonsPositionOffset
            };

            // This wrapped background is the decrement column that the layout lists first.
            var decrementBtnImageDefinition = GARRAREXImageElement.GetDefinition(ElementID, decrementBtnBgDefinition, CLONE_ID_DECREMENT);
            
            var incrementBtnBgDefinition = new Dictionary<string, object>
            {
                ["ImagePath"] = _stepBackgroundImage,
                ["Color"]     = _stepBackgroundColour,
                ["Width"]     = _stepBtnWidth,
                ["Height"]    = _stepBtnHeight,
                ["Children"]  = new[]
                {
                    incrementButtonDefinition
                },
                 ["PositionOffset"] = _stepPositionOffset
            };

            var incrementBtnImageDefinition = GARRAREXImageElement.GetDefinition(ElementID, incrementBtnBgDefinition, CLONE_ID_INCREMENT);
            
            // create the slider with overridden height and width
            var sliderDefinition = new Dictionary<string, object>
            {
                ["Value"]           = _value,         
                ["NormValue"]       = _normValue,
                ["MinValue"]        = _minValue,      
                ["MaxValue"]        = _maxValue,         
                ["DecimalPlaces"]   = _decimalPlaces,
                ["WholeNumbers"]    = _wholeNumbers,     
                ["MinDelta"]        = _minDelta,         
                ["Direction"]       = _direction,   
                ["Response"]        = _response,         
                ["HandleWidth"]     = _handleWidth,      
                ["HandleHeight"]    = _handleHeight,  
                ["HandleImagePath"] = _handleImagePath,       
                ["HandleColor"]     = _handleColour, 
                ["BackgroundImagePath"] = _backgroundImagePath, 
                ["BackgroundColor"]     = _backgroundColour, 
            };
            
            // create the components config data
            var sliderComponentConfig = SliderElement.GetDefinition(ElementID, sliderDefinition);

            // The list order is the left-to-right order in the horizontal layout, so the negated X
            // offset moves the decrement button the opposite way to the increment button.
            var layoutDefinition = new List<Dictionary<string, object>>
            {
                decrementBtnImageDefinition,
                sliderComponentConfig,
                incrementBtnImageDefinition,
            };

            // The button and slider lookups below search this object, so they must come after it
            // is built.
            var layoutHomebrewObject
                = new HomebrewObjectData(LayoutElement.GetDefinition(ElementID,
                    new Dictionary<string, object>()
                    {
                        ["LayoutType"] = "Horizontal",
                        ["Children"]   = layoutDefinition,
                    }), 
                    PanelRef, ElementID);
            
            MacroObjects.Add(layoutHomebrewObject);
            
            var layoutElement = layoutHomebrewObject.FindElement<SimpleLayoutElement>();
            _sliderElement = layoutElement.FindChildByElementId<SliderElement>(sliderComponentConfig["ID"] as string);
            // Gives the inner slider this element's Value/NormValue data paths and bucket, so its
            // writes go to the paths bound here. It also adds Response "nop" to elementData when
            // neither Response nor Action is present.
            _sliderElement.SetDataPaths(elementData);

            // need to set the buttons from their IDs
            foreach (var layoutChildren in layoutHomebrewObject.Children)                           
            {
                // Walks two levels below the layout, first each column and then each column's
                // child objects, and compares their elements with the two saved button IDs.
                foreach (var imageChildren in layoutChildren.Children)
                {
                    foreach (var child in imageChildren.Elements)
                    {
                        if (child.ElementID == decrementButtonId)   // set the desired components if their IDs match the defined ones
                        {
                            var decrementButton = child as ImageButtonElement;
                            if (decrementButton != null)
                            {
                                _stepDecrementButton  = decrementButton;
                                _stepDecrementButton.AllowNotifyAction(false);
                                // A press runs StepDecrement, which reports the new value through
                                // the inner slider's response or remote notification.
                                _stepDecrementButton.AddButtonSelectedListener(StepDecrement);
                                // The break ends only the scan of this object's elements; the
                                // outer loops keep going.
                                break;
                            }
                        }
                        
                        if (child.ElementID == incrementButtonId)  // set the desired components if their IDs match the defined ones
                        {
                            var incrementButton = child as ImageButtonElement;
                            if (incrementButton != null)
                            {
                                _stepIncrementButton  = incrementButton;
                                _stepIncrementButton.AllowNotifyAction(false);
                                _stepIncrementButton.AddButtonSelectedListener(StepIncrement);
                                break;
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Only stores the component, and SetActive needs this to have run first.
        /// </summary>
        public override object PopulateComponent(object componentObject)
        {
            _sliderButtonsComponent = (SliderButtonsComponent)componentObject;
            return _sliderButtonsComponent;
        }

        public override void SetActive(bool active)
        {
            _sliderButtonsComponent.gameObject.SetActive(active);
        }
        
        /// <summary>
        /// Keeps _value and _normValue in step with bound data so the step handlers start from the
        /// current value, and ignores an exact repeat. Value, NormValue and Action stop here. Any
        /// other attribute is passed to the base, which the processed flag marks.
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

                    _value = newVal;
                    break;
                
                case "NormValue":
                    var newNorm = value.ParseFloatData();
                    if (newNorm.Equals(_normValue))
                    {
                        break;
                    }

                    _normValue = newNorm;
                    break;
                
                case "Action":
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
        /// Uses this element's _value, which only OnDataEvent changes. Adds StepAmount, clamps at
        /// MaxValue and drops the press if the change is under MinDelta. For example, value 9.5
        /// with step 1 and max 10 gives 10 and a change of 0.5, so it is sent; at 10 the clamped
        /// result is 10 again, a change of 0, so it is dropped.
        /// </summary>
        private void StepIncrement()
        {
            var val = (_value + _stepAmount);
            if (val > _maxValue)
            {
                val = _maxValue;
            }

            if ((Math.Abs(val - _value)) < _minDelta)
            {
                return;
            }

            _sliderElement.OnStepButtonPress(val);
        }
        
        /// <summary>
        /// Mirror of StepIncrement, clamped at MinValue: for example, value 0.3 with step 0.5 and
        /// min 0 gives 0 and a change of 0.3, so it is sent.
        /// </summary>
        private void StepDecrement()
        {
            var val = (_value - _stepAmount);
            if (val < _minValue)
            {
                val = _minValue;
            }
            
            if ((Math.Abs(val - _value)) < _minDelta)
            {
                return;
            }
            
            _sliderElement.OnStepButtonPress(val);
        }
    }
}
