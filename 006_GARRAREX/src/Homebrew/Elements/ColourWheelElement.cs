/*
 * Binds a single colour wheel component to a colour string in a panel data bucket. GetDefinition
 * builds the wheel's definition with a child handle image and stores that handle's ID as
 * "HandleRectID". SetupElementData reads that ID back, and SetComponentsFromIDs uses it to attach
 * the handle RectTransform. Incoming "Value" events set the wheel colour. An "Action" event
 * installs the listener that, on each user colour change, writes the hex string into the bucket
 * and then runs the panel response or notifies the remote. SetBrightness and SetColour let a
 * containing element, such as the colour picker, drive the wheel directly.
 */
namespace Homebrew.Elements
{
  using System.Collections.Generic;
  using Cysharp.Text;
  using Core;
  using Data;
  using GARRAREX;
  using static GARRAREX.Services;
  using GARRAREX.UI.Components;
  using Responses;
  using UnityEngine;

  /// <summary>
  /// Examples:
  /// { "Type": "ColourWheel", "ID": "this_is_an_ID",  "Value" : "Value": "#FFFFFF",  "Response": "/responder/colour_wheel/" }
  /// { "Type": "ColourWheel", "ID": "this_is_an_ID",  "Value" : "Value": "#FFFFFF",  "Action": "action_name" }
  /// </summary>
  public class ColourWheelElement : AbstractHomebrewFeedbackElement
  {
    //Components
    private GARRAREXColourWheel _garrarexColourWheel;

    /// <summary>
    /// The cleaned path and bucket where user-picked colours are written; both stay null when
    /// "Value" is not a valid data path.
    /// </summary>
    private string _valueDataPath;
    private string _bucketName;
    /// <summary>
    /// Last hex string seen, whether received or picked; used to skip unchanged values in both
    /// directions.
    /// </summary>
    private string _hexColour;
    private string _handleRectID;

    public ColourWheelElement(string elementID, string parentID, string panelRef, Dictionary<string, object> elementData = null) : base(
        elementID, typeof(GARRAREXColourWheel), parentID, panelRef, elementData) { }

    /// <summary>
    /// The loop only picks out "HandleRectID"; it has the same effect as one TryGetValue.
    /// </summary>
    protected override void SetupElementData(Dictionary<string, object> elementData)
    {
      foreach (KeyValuePair<string, object> attribute in elementData)
      {
        if (attribute.Key == "HandleRectID")
        {
          _handleRectID = elementData["HandleRectID"].ToString();
        }
      }
    }

    protected override void ParseElementData(Dictionary<string, object> elementData)
    {
      if (elementData.ContainsKey("Value"))
      {
        string stringValue = elementData["Value"] as string;

        if (stringValue != null && Utils.ValidDataPath(stringValue))
        {
          // The bucket name comes from the panel, not from the path, so every wheel on a panel
          // writes into that panel's bucket.
          _valueDataPath = Utils.CleanDataPath(stringValue);
          _bucketName = Utils.FetchPanelBucketName(PanelRef);
        }
      }

      //Set A default response so PanelResponse always exists
      if (!(elementData.ContainsKey("Response") || elementData.ContainsKey("Action")))
      {
        elementData["Response"] = "nop";
      }

      base.ParseElementData(elementData);
    }

    /// <summary>
    /// Rebinding "Value" changes the path the colour listener writes to, then defers to the base.
    /// </summary>
    public override AttributeBinding ReplaceAttributeBinding(string attribute, string dataPath)
    {
      if (attribute == "Value")
      {
        _valueDataPath = dataPath;
      }
      return base.ReplaceAttributeBinding(attribute, dataPath);
    }

    public override object PopulateComponent(object componentObject)
    {
      _garrarexColourWheel = (GARRAREXColourWheel)componentObject;
      return _garrarexColourWheel;
    }

    public override void SetActive(bool active)
    {
      _garrarexColourWheel.gameObject.SetActive(active);
    }

    protected override void OnDataEvent(DataEvent dataEvent, string panelID, string bucketName, string attribute, string dataPath, string contextId, object value)
    {
      bool doBase = false;
      switch (attribute)
      {
        //value received from server
        case "Value":
        {
          string hexColour = value as string;

          // Because the listener sets _hexColour before writing the bucket, a Value event that
          // carries back that same hex is skipped instead of re-applied.
          if (hexColour != null && hexColour != _hexColour)
          {
            _hexColour = hexColour;
            _garrarexColourWheel.Colour = HelperFunctions.ParseColorData(value);
          }

          break;
        }
        case "Action":
        {
          string actionRef = value as string;
          ColourChanged(actionRef);
          break;
        }
        default:
          doBase = true;
          break;
      }

      if (doBase)
      {
        base.OnDataEvent(dataEvent, panelID, bucketName, attribute, dataPath, contextId, value);
      }
    }

    /// <summary>
    /// Clears earlier listeners first, so repeated "Action" events replace the handler rather than
    /// stacking them. ResponseID is captured once, when the listener is set.
    /// </summary>
    private void ColourChanged(string actionRef)
    {
      string elementID = ResponseID;
      _garrarexColourWheel.OnColourChanged.RemoveAllListeners();
      LogService.Log(ZString.Format("Colour changed listener set '{0}' with element ID '{1}'", actionRef, elementID));
      _garrarexColourWheel.OnColourChanged.AddListener((Color colour) =>
      {
        string hex = HelperFunctions.ColourToHex(colour);

        // Only a change in the hex string counts; moves that give the same hex do nothing.
        if (_hexColour != hex)
        {
          _hexColour = hex;

          if (_bucketName != null)
          {
            DataBucket dataBucket = UIManager.HomebrewManager.DataBucketController.GetBucket(_bucketName);

            if (_valueDataPath != null)
            {
              // If the bucket is not found, the null-conditional call skips the write without
              // error.
              dataBucket?.AddOrReplace(_valueDataPath, hex);
            }
          }

          if (Responses != null)
          {
            PanelResponse.ProcessPanelResponse(Responses, actionRef, elementID, PanelRef, DataPathIndex);
          }
          else
          {
            Dictionary<string, object> parameters = new Dictionary<string, object>()
            {
              {"colour_value", hex}
            };
            Services.LifeClient.NotifyRemote(actionRef, Utils.CreateNotifyServerPayload(elementID, PanelRef, null, parameters));
          }
        }
      }
      );
    }

    public void SetBrightness(float brightness)
    {
      _garrarexColourWheel.Brightness = brightness;
    }

    public void SetColour(Color colour)
    {
      _garrarexColourWheel.Colour = colour;
    }

    /// <summary>
    /// The handle is looked up under the clone prefix plus the stored ID, e.g. cloneID "c1_" and
    /// handle ID "h" look up "c1_h".
    /// </summary>
    public override void SetComponentsFromIDs(string cloneID = "")
    {
      if (!string.IsNullOrEmpty(_handleRectID))
      {
        //add the Handle (RectTransform)
        _garrarexColourWheel.Handle = UIManager.HomebrewManager.GetLoadedPanel(PanelRef).References.GetElementOfType<RectTransform>(cloneID + _handleRectID);
      }
    }

    /// <summary>
    /// Builds the wheel's definition dictionary. If "Value" is missing or not a valid data path, it
    /// logs an error and uses a fixed fallback colour instead.
    /// </summary>
    public static Dictionary<string, object> GetDefinition(string elementID, Dictionary<string, object> elementData, string label = null)
    {
      if (elementData.TryGetValue("Value", out var value) == false || Utils.ValidDataPath(value) == false)
      {
        value = "#e718a3";
        LogService.LogError(ZString.Format("Homebrew ColourWheel element definition '{0}' requires 'Value' field", elementID));
      }

      // The handle image has a default image and black colour, overridable through
      // "HandleImagePath" and "HandleColor"; its size is set only when "HandleWidth" or
      // "HandleHeight" is given.
      var handleDefaults = new Dictionary<string, object>
      {
        {"ElementType", "GARRAREXImage"},
        {"ImagePath", "DanceRoutines/Icon/circle"},
        {"Color", "#000000"}
      };

      if (elementData.TryGetValue("HandleImagePath", out var handleImagePath))
      {
        handleDefaults["ImagePath"] = handleImagePath;
      }

      if (elementData.TryGetValue("HandleColor", out var handleColor))
      {
        handleDefaults["Color"] = handleColor;
      }

      var handleData = new Dictionary<string, object>();

      if (elementData.TryGetValue("HandleWidth", out var handleWidth))
      {
        handleData["Width"] = handleWidth;
      }

      if (elementData.TryGetValue("HandleHeight", out var handleHeight))
      {
        handleData["Height"] = handleHeight;
      }

      // The same handle ID goes both into the handle's own definition and into "HandleRectID",
      // which is how the element later finds its handle.
      string handleRect = GetID(elementID, label, "colour_wheel_handle");

      var handleDefinition = GetObjectDefinition(handleRect, handleData, handleDefaults);

      var defaults = new Dictionary<string, object>()
      {
        {"ElementType", "ColourWheel"},
        {"HandleRectID", handleRect},
        {"Value", value},
      };

      // "Response" and "Action" are copied only when they are strings; other types are dropped
      // silently.
      if (elementData.TryGetValue("Response", out var response))
      {
        if (response is string responseString)
        {
          defaults["Response"] = responseString;
        }
      }

      if (elementData.TryGetValue("Action", out var action))
      {
        if (action is string actionString)
        {
          defaults["Action"] = actionString;
        }
      }

      var childData = new Dictionary<string, object>();
      // The handle is the wheel object's only child.
      childData["Children"] = new Dictionary<string, object>[1] {handleDefinition};

      if (elementData.TryGetValue("Width", out var width))
      {
        childData["Width"] = width;
      }

      if (elementData.TryGetValue("Height", out var height))
      {
        childData["Height"] = height;
      }

      if (elementData.TryGetValue("PositionOffset", out var positionOffset))
      {
        childData["PositionOffset"] = positionOffset;
      }

      // With a null label, as the colour picker passes, the wheel's ID comes from GetID(elementID,
      // null, "colour_wheel").
      return GetObjectDefinition(GetID(elementID, label, "colour_wheel"), childData, defaults);
    }
  }
}
