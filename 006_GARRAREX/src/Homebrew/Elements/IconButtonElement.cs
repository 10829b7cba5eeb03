/*
 * Builds an icon button as a macro: a background image plus a horizontal wrapper holding a text
 * label and an icon layout, with optional icon text beside an icon image. The "Type" key picks the
 * icon: it is lowercased, and a data path gets a placeholder image until a "Type" data event
 * arrives. Any other value is converted through ConvertIconType, falling back to the raw string.
 * Some keys, such as "Color", "ColorGradient", "Text" and "IconText", are removed from elementData
 * once consumed, before base.ParseElementData runs. Disabling the button dims both the background
 * and the icon image.
 */
namespace Homebrew.Elements
{
  using Cysharp.Text;
  using Core;
  using Data;
  using System.Collections.Generic;

  /// <summary>
  /// Example:
  /// {"Type": "IconButton", "ID": "some_ID", "Color": "#0060FF", "Text": "Some Text", "IconText": "Icon", "Type": "Bag", "Interactable": "true", "Width": "190", "Height" : "70", "LabelWidth": "80%" "IconWidth": "50", "IconHeight": "50", "IconPadding": "6,6,6,6"}
  /// </summary>
  public class IconButtonElement : AbstractMacroButtonElement
  {
    //Elements
    private GARRAREXImageElement _buttonImageElement;
    private GARRAREXImageElement _buttonIconElement;
    private string _iconPath;
    /// <summary>
    /// The default icon type when "Type" is missing or not a string.
    /// </summary>
    private string _iconType = "coins";

    public IconButtonElement(string elementID, string parentID, string panelRef, Dictionary<string, object> elementData) : base(elementID, parentID, panelRef, elementData) { }

    #region Init

    protected override void ParseElementData(Dictionary<string, object> elementData)
    {
      // Reset before building, so the children created below start from an empty list.
      MacroObjects = new List<HomebrewObjectData>();

      //Populate icon data
      if (elementData.TryGetValue("Type", out object staminaType))
      {
        if (staminaType is string stringType)
        {
          _iconType = stringType;
          _iconType = _iconType?.ToLower();
        }
      }

      // When the type is a data path, the empty placeholder image is shown until a "Type" data
      // event supplies the real type.
      if (Utils.ValidDataPath(_iconType, true, true))  //dynamic iconType
      {
        _iconPath = "Common/empty";
      }
      else
      {
        // If ConvertIconType returns null, e.g. for "bag", the string "bag" itself is used as the
        // image path.
        _iconPath = ConvertIconType(_iconType) ?? _iconType;
      }

      //Background image
      BuildElements(elementData, _iconPath);

      base.ParseElementData(elementData);
    }

    private void BuildElements(IDictionary<string, object> elementData, string iconPath)
    {
      //Background Image
      string color = "#00ff97";

      if (elementData.TryGetValue("Color", out object bgColor))
      {
        // A non-string value becomes null through "as"; the key is then removed so the base never
        // receives it.
        color = bgColor as string;
        elementData.Remove("Color");
      }

      string colorGradient = "std";
      if (elementData.TryGetValue("ColorGradient", out object bgGradient))
      {
        colorGradient = bgGradient as string;
        elementData.Remove("ColorGradient");
      }

      // The background defaults to colour "#00ff97" and gradient "std" unless "Color" or
      // "ColorGradient" was given.
      _buttonImageElement = ImageObject("Common/roundcorner_20pt_full", color, colorGradient);

      //Wrapper widths
      string labelWidth = "60%";
      // The icon layout is 40% wide unless "IconLayoutWidth" overrides it, next to a label that is
      // 60% wide by default.
      string iconWidth = "40%";

      if (elementData.TryGetValue("LabelWidth", out object wrapperLabel))
      {
        labelWidth = wrapperLabel as string;
      }

      //Label
      Dictionary<string, object> labelChildObj = new Dictionary<string, object>
      {
        {"Width", labelWidth}
      };
      if (elementData.TryGetValue("Text", out object labelText))
      {
        labelChildObj["Text"] = labelText;
        // Unlike "LabelWidth", the label text is removed from elementData after it is copied.
        elementData.Remove("Text");
      }

      string textColor = "#000000";

      if (elementData.TryGetValue("TextColor", out object labelColor))
      {
        textColor = labelColor as string;
      }
      // The same text colour is reused for the icon text, so both pieces of text match.
      labelChildObj["Color"] = textColor;

      if (elementData.TryGetValue("FontSize", out object labelFontSize))
      {
        labelChildObj["FontSize"] = labelFontSize;
      }
      if (elementData.TryGetValue("TextSize", out object labelBestFit))
      {
        // The "TextSize" key is passed on as the label's "BestFitRange".
        labelChildObj["BestFitRange"] = labelBestFit;
      }
      if (elementData.TryGetValue("TextPadding", out object labelPadding))
      {
        labelChildObj["TextPadding"] = labelPadding;
      }

      List<Dictionary<string, object>> wrapChildren = new List<Dictionary<string, object>>()
      {
        GARRAREXTextElement.GetDefinition(ElementID, labelChildObj, "label")
      };

      //Icon and Image
      List<Dictionary<string, object>> iconChildren = new List<Dictionary<string, object>>();

      //Icon Text
      if (elementData.TryGetValue("IconText", out object iconText))
      {
        // Icon text is optional; when present it is added before the image, so it sits to the left
        // of the icon.
        Dictionary<string, object> iconTextChildObj = new Dictionary<string, object>
        {
          {"Text", System.Convert.ToString(iconText)},
          {"Color", textColor}
        };

        //Cleanup
        elementData.Remove("IconText");

        if (elementData.TryGetValue("IconFontSize", out object iconFontSize))
        {
          iconTextChildObj["FontSize"] = iconFontSize;
        }
        if (elementData.TryGetValue("IconBestFitRange", out object iconBestFit))
        {
          iconTextChildObj["BestFitRange"] = iconBestFit;
        }

        iconChildren.Add(GARRAREXTextElement.GetDefinition(ElementID, iconTextChildObj, "icon"));
      }

      //Icon Image
      string customWidth = "75";
      string customHeight = "75";
      string iconPadding = "0,0,0,0";
      bool aspectRatio = false;

      if (elementData.TryGetValue("IconWidth", out object cW))
      {
        // Size and padding are turned into strings; without them the icon is 75 by 75 with zero
        // padding and does not keep its aspect ratio.
        customWidth = System.Convert.ToString(cW);
      }
      if (elementData.TryGetValue("IconHeight", out object cH))
      {
        customHeight = System.Convert.ToString(cH);
      }
      if (elementData.TryGetValue("IconPadding", out object iconPad))
      {
        iconPadding = System.Convert.ToString(iconPad);
      }
      if (elementData.TryGetValue("PreserveAspectRatio", out object aspectRect))
      {
        aspectRatio = System.Convert.ToBoolean(aspectRect);
      }

      Dictionary<string, object> iconChildObj = new Dictionary<string, object>
      {
        {"ImagePath", iconPath},
        {"Width", customWidth},
        {"Height", customHeight},
        {"Padding", iconPadding},
        {"PreserveAspectRatio", aspectRatio}
      };
      iconChildren.Add(GARRAREXImageElement.GetDefinition(ElementID, iconChildObj, "icon"));

      if (elementData.TryGetValue("IconLayoutWidth", out object iconW))
      {
        iconWidth = iconW as string;
      }
      //Icon Layout
      Dictionary<string, object> iconLayoutChild = new Dictionary<string, object>
      {
        {"Width", iconWidth},
        {"Layout", "Horizontal,10"},
        {"Children", iconChildren}
      };

      // The icon layout is horizontal with a spacing argument of 10.
      var iconLayoutDef = LayoutElement.GetDefinition(ElementID, iconLayoutChild, "icon");
      wrapChildren.Add(iconLayoutDef);

      string wrapPadding = "0,0,0,0";
      if (elementData.TryGetValue("LabelIconPadding", out object wrapPad))
      {
        wrapPadding = wrapPad as string;
      }

      //Label/Icon wrapper
      Dictionary<string, object> wrapChildObj = new Dictionary<string, object>
      {
        {"Padding", wrapPadding},
        {"LayoutType", "Horizontal"}
      };
      // The wrapper holds the label and then the icon layout, laid out horizontally with
      // "LabelIconPadding" as padding.
      var iconContainer = LayoutObject(wrapChildObj, wrapChildren);

      //Find icon wrapper image to do alpha change
      _buttonIconElement = iconContainer.FindChildByElementId<GARRAREXImageElement>(ElementID + "_icon_img");
    }

    public override void ButtonInteractable(bool active)
    {
      base.ButtonInteractable(active);

      // Reads Interactable after the base call has updated it; false gives an alpha of 0.3 for the
      // background and icon, while the label is not dimmed.
      float alpha = Interactable ? 1f : 0.3f;
      _buttonImageElement.SetAlpha(alpha);
      _buttonIconElement.SetAlpha(alpha);
    }

    #endregion

    #region Data Events

    protected override void OnDataEvent(DataEvent dataEvent, string panelID, string bucketName, string attribute,
        string dataPath, string contextId, object value)
    {
      bool doBase = false;

      switch (attribute)
      {
        // A new "Type" is converted the same way as at parse time and swapped into the icon image;
        // a non-string value is ignored and not passed to the base.
        case "Type":
          if (value is string newType)
          {
            string iconType = ConvertIconType(newType);
            _iconPath = iconType ?? newType;
            _buttonIconElement.SetImage(_iconPath);
          }
          break;
        default:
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
