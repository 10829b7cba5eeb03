/*
 * Builds a composite colour picker from four parts: a colour wheel, a vertical brightness slider,
 * a colour preview box and a hex text input. They sit inside one vertical layout macro.
 * ParseElementData records the "Value" data path, and SetupElementData builds the child
 * definitions around that path, finds the created children and wires them together. Moving the
 * slider sets the wheel's brightness, and submitting hex text sets both the wheel colour and the
 * slider. An incoming "Value" data event refreshes the hex field and slider and then sends a
 * response or remote notify with the action reference stored by an "Action" event. Rebinding
 * "Value" is forwarded to the wheel and the preview box, so all parts follow one path.
 */
namespace Homebrew.Elements
{
  using System.Collections.Generic;
  using Cysharp.Text;
  using Data;
  using Core;
  using Panels;
  using GARRAREX;
  using static GARRAREX.Services;
  using GARRAREX.UI.Components;
  using UnityEngine;
  using Responses;

  /// <summary>
  /// Examples:
  /// { "Type": "ColourPicker", "ID": "this_is_an_ID", "Value" : "/dataPath/", "Response" "/notify/colour_picker/", ResponseID: "this_other_ID" }
  /// { "Type": "ColourPicker", "ID": "this_is_an_ID", "Value" : "/dataPath/", "Action" "action_example", ResponseID: "this_other_ID" }
  /// </summary>
  public class ColourPickerElement : AbstractHomebrewFeedbackElement
  {
    //Data
    private string _dataPath;

    //Components
    private ColourPickerComponent _colourPickerComponent;

    //Elements
    private string _hexColour;

    /// <summary>
    /// Set only by an "Action" data event and null until then; used as the action for the
    /// notification sent when a new colour value arrives.
    /// </summary>
    private string _actionRef;
    /// <summary>
    /// This field and the three below are filled by SetupElementData from the built macro, and are
    /// null before it runs.
    /// </summary>
    private ColourWheelElement _colourWheelElement;
    private SliderElement _brightnessSlider;
    private GARRAREXInputFieldElement _hexInputFieldElement;
    private GARRAREXImageElement _boxImageElement;

    #region Initialisation

    /// <summary>
    /// The base is given ColourPickerComponent as the component type; the visible parts come from
    /// MacroObjects, not from that component.
    /// </summary>
    public ColourPickerElement(string elementID, string parentID, string panelRef, Dictionary<string, object> elementData = null) : base(
        elementID, typeof(ColourPickerComponent), parentID, panelRef, elementData) { }


    /// <summary>
    /// A missing or invalid "Value" only logs an error and carries on, leaving _dataPath null, and
    /// that null then goes into the wheel and box definitions.
    /// </summary>
    protected override void ParseElementData(Dictionary<string, object> elementData)
    {
      //Parse data path
      if (elementData.TryGetValue("Value", out object value) && value is string stringValue && Utils.ValidDataPath(stringValue))
      {
        _dataPath = stringValue;
      }
      else
      {
        LogService.LogError(ZString.Format("Homebrew ColourPicker element '{0}' requires 'Value' property to be a datapath", ElementID));
      }

      //Set A default response so PanelResponse always exists
      if (!(elementData.ContainsKey("Response") || elementData.ContainsKey("Action")))
      {
        // Writes into the caller's dictionary, so the passed elementData is changed as a side
        // effect.
        elementData["Response"] = "nop";
      }

      base.ParseElementData(elementData);
    }

    /// <summary>
    /// Forwards the rebinding to the children only when the base accepted it (non-null result) and
    /// the attribute is "Value"; the children must already exist, since their IDs are read here.
    /// </summary>
    public override AttributeBinding ReplaceAttributeBinding(string attribute, string dataPath)
    {
      AttributeBinding attributeBinding = base.ReplaceAttributeBinding(attribute, dataPath);

      if (attributeBinding != null)
      {
        if (attribute == "Value")
        {
          _dataPath = dataPath;

          Panel_HomebrewMiniGame panel = UIManager.HomebrewManager.GetLoadedPanel(PanelRef);
          panel.ReplaceAttributeBinding(_colourWheelElement.ElementID, attribute, dataPath);
          // The preview box shows the colour through its "Color" attribute, so it is rebound under
          // that name rather than "Value".
          panel.ReplaceAttributeBinding(_boxImageElement.ElementID, "Color", dataPath);
        }
      }

      return attributeBinding;
    }

    protected override void SetupElementData(Dictionary<string, object> elementData)
    {
      // Starts a fresh list, so each call replaces any macros built before.
      MacroObjects = new List<HomebrewObjectData>();

      //---- ColourWheel ----
      var wheelChild = new Dictionary<string, object>()
      {
        {"Value", _dataPath},
        {"Response", "nop"},
        {"Width", 400},
        {"Height", 400},
        {"HandleWidth", 56},
        {"HandleHeight", 56},
        {"PositionOffset", "-80, -25"}
      };

      // Binding the wheel's "Value" to _dataPath makes the wheel read and write the same colour
      // that the picker watches for data events.
      var colourWheelDef = ColourWheelElement.GetDefinition(ElementID, wheelChild);

      //---- Brightness Slider ----
      var brightnessChild = new Dictionary<string, object>()
      {
        {"Value", 1},
        {"MaxValue", 1},
        {"DecimalPlaces", 2},
        {"MinDelta", 0.01},
        {"Direction", "BottomToTop"},
        {"Response", "nop"},
        {"Width", 20},
        {"Height", 350},
        {"HandleWidth", 36},
        {"HandleHeight", 56},
        {"HandleImagePath", "Common/roundcorner_30pt"},
        {"HandleColor","#FFFFFF"},
        {"BackgroundImagePath","Common/button"},
        {"ColorGradient","Color:(255,255,255,255)Stop:0.0|Color:(0,0,0,255)|Direction:Down"},
        {"PositionOffset", "230, 350"}
      };

      // The slider starts at 1 with a maximum of 1, meaning full brightness; its ID gets a
      // "_brightness" suffix so the lookup below can find it.
      var brightnessSliderDef = SliderElement.GetDefinition(ElementID + "_brightness", brightnessChild);

      //---- Colour Box ----
      var colourBoxChild = new Dictionary<string, object>()
      {
        {"ImagePath", "Common/bubble"},
        {"Color", _dataPath},
        {"Width", 200},
        {"Height", 100}
      };

      // The box's "Color" is bound to the same data path, so its tint follows the colour the wheel
      // writes.
      var colourBoxImageDef = GARRAREXImageElement.GetDefinition(ElementID, colourBoxChild, "colour_box");

      //---- Hex input ----
      var hexTitleChild = new Dictionary<string, object>()
      {
        {"Text", "HEX"},
        {"FontSize", 26},
        {"Color", "#FFFFFF"},
        {"Width", 100},
        {"Height", 80}
      };

      var hexTitleDef = GARRAREXTextElement.GetDefinition(ElementID, hexTitleChild, "_hex_title");

      // A character limit of 9 leaves room for "#" plus eight hex digits, e.g. "#FF8800CC".
      var hexInputData = new Dictionary<string, object>()
      {
        {"TextAnchor", "MiddleCenter"},
        {"Response", "nop"},
        {"PlaceholderText", ""},
        {"BestFitRange", new int[2] {10, 26}},
        {"CharacterLimit", 9},
        {"Width", 200},
        {"Height", 80},
        {"BackgroundColor", "#B0B4B5"},
        {"TextColor", "#000000"},
      };

      var hexInputDef = GARRAREXInputFieldElement.GetDefinition(ElementID + "_hex", hexInputData);

      //hex_layout
      var hexLayoutChildren = new List<Dictionary<string, object>>() {hexTitleDef, hexInputDef};

      // Puts the "HEX" title and the input side by side in a 370-wide row.
      Dictionary<string, object> hexLayout = LayoutElement.GetDefinition(ElementID, new Dictionary<string, object>()
      {
        {"LayoutType", "Horizontal"},
        {"Width", 370},
        {"Children", hexLayoutChildren}
      }, "hex");

      //outer layout
      var outerLayoutChildren = new List<Dictionary<string, object>>() {colourBoxImageDef, hexLayout};

      // Places the preview box to the left of the hex row.
      Dictionary<string, object> outerLayoutDef = LayoutElement.GetDefinition(ElementID, new Dictionary<string, object>()
      {
        {"LayoutType", "Horizontal"},
        {"Children", outerLayoutChildren}
      }, "colour");


      var mainChildren = new List<Dictionary<string, object>>() {colourWheelDef, brightnessSliderDef, outerLayoutDef};

      // The root vertical layout holds the wheel, the slider and the colour row; wrapping it in
      // HomebrewObjectData creates the element tree that the lookups below search.
      HomebrewObjectData mainMacro = new HomebrewObjectData(LayoutElement.GetDefinition(ElementID, new Dictionary<string, object>()
      {
        {"LayoutType", "Vertical"},
        {"Height", 400},
        {"Width", 550},
        {"PositionOffset", "0, 150"},
        {"Children", mainChildren}
      }, "main"), PanelRef, ElementID);

      MacroObjects.Add(mainMacro);

      // Each child is found by the "ID" its definition dictionary received, so these lookups
      // depend on the GetDefinition calls above.
      var simpleLayoutElement = mainMacro.FindElement<SimpleLayoutElement>();
      _colourWheelElement = simpleLayoutElement.FindChildByElementId<ColourWheelElement>(colourWheelDef["ID"] as string);
      _brightnessSlider = simpleLayoutElement.FindChildByElementId<SliderElement>(brightnessSliderDef["ID"] as string);
      // The slider drives the wheel's brightness directly, with no data path involved.
      _brightnessSlider.SetOnValueChanged(_colourWheelElement.SetBrightness);

      _hexInputFieldElement = simpleLayoutElement.FindChildByElementId<GARRAREXInputFieldElement>(hexInputDef["ID"] as string);
      _hexInputFieldElement.SetOnSubmit(UpdateHexComponent);

      _boxImageElement = simpleLayoutElement.FindChildByElementId<GARRAREXImageElement>(colourBoxImageDef["ID"] as string);
    }

    /// <summary>
    /// Adds a missing "#" before parsing. The HSV value V is the largest channel, so "804020"
    /// becomes "#804020" and gives V = 128/255 ≈ 0.50, which the slider then shows.
    /// </summary>
    private void UpdateHexComponent(string text)
    {
      text = text.StartsWith("#") ? text : ZString.Concat("#", text);
      Color colour = HelperFunctions.ParseColorData(text);
      _colourWheelElement.SetColour(colour);
      Color.RGBToHSV(colour, out _, out _, out float val);
      _brightnessSlider.SetValue(val);
    }

    public override object PopulateComponent(object componentObject)
    {
      // A direct cast, so a component of another type throws InvalidCastException.
      _colourPickerComponent = (ColourPickerComponent)componentObject;
      return _colourPickerComponent;
    }

    public override void SetActive(bool active)
    {
      _colourPickerComponent.gameObject.SetActive(active);
    }

    #endregion

    #region Data Changes

    protected override void OnDataEvent(DataEvent dataEvent, string panelID, string bucketName, string attribute, string dataPath, string contextId, object value)
    {
      bool doBase = false;

      switch (attribute)
      {
        //value received from server
        case "Value":
        {
          string hexColour = value as string;

          // Ignores null values and repeats of the last string. The comparison is exact, so
          // "#ffffff" and "#FFFFFF" count as different and both notify.
          if (hexColour != null && hexColour != _hexColour)
          {
            _hexColour = hexColour;
            Color c = HelperFunctions.ParseColorData(_hexColour);
            // The hex field shows the string exactly as received, not the parsed colour
            // reformatted.
            _hexInputFieldElement.SetText(_hexColour);
            Color.RGBToHSV(c, out _, out _, out float v);
            _brightnessSlider.SetValue(v);

            //send notify with updated colour
            if (Responses != null)
            {
              // With configured responses, the stored action reference goes through PanelResponse;
              // otherwise the colour is sent to the remote as "colour_value".
              PanelResponse.ProcessPanelResponse(Responses, _actionRef, ResponseID, PanelRef, DataPathIndex);
            }
            else
            {
              Dictionary<string, object> parameters = new Dictionary<string, object>()
              {
                {"colour_value", _hexColour}
              };
              Services.LifeClient.NotifyRemote(_actionRef, Utils.CreateNotifyServerPayload(ResponseID, PanelRef, null, parameters));
            }
          }

          break;
        }
        case "Action":
          // A non-string value leaves the action reference null.
          _actionRef = value as string;
          break;
        default:
          // Every other attribute falls through to the base handling.
          doBase = true;
          break;
      }

      if (doBase)
      {
        base.OnDataEvent(dataEvent, panelID, bucketName, attribute, dataPath, contextId, value);
      }
    }

    #endregion
  }
}
