/*
 * Converts "Horizontal" and "Vertical" strings into ContentSizeFitter.FitMode values and applies
 * them to a Unity ContentSizeFitter. SetupElementData parses the modes, and PopulateComponent
 * caches the component and pushes both modes onto it. UpdateElement re-applies the fields after
 * the base update, but only once a component has been cached.
 */
namespace Homebrew.Elements
{
  using System;
  using System.Collections.Generic;
  using UnityEngine.UI;

  /// <summary>
  /// Allows for runtime manipulation of attributes of the content size fitter component on a GameObject
  /// 
  /// Example:
  /// { "Type": "ContentSizeFitter", "ID": "some_ID", "Horizontal": "Unconstrained", "Vertical": "MinSize" }
  /// </summary>
  public class ContentSizeFitterElement : AbstractHomebrewElement
  {
    #region "component" attributes modified in real-time

    public ContentSizeFitter.FitMode m_HorizontalFit;
    public ContentSizeFitter.FitMode m_VerticalFit;
    public ContentSizeFitter m_ContentFitterComponent;

    #endregion

    public ContentSizeFitterElement(string elementID, string parentID, string panelRef, Dictionary<string, object> elementData) : base(
      elementID, typeof(ContentSizeFitter), parentID, panelRef, elementData) { }


    protected override void SetupElementData(Dictionary<string, object> elementData)
    {
      foreach (var attribute in elementData)
      {
        string key = attribute.Key;

        switch (key)
        {
          case "Horizontal":
            // Enum.Parse is case-sensitive here, so "MinSize" works but "minsize" throws
            // ArgumentException. A key that is absent leaves the mode at Unconstrained, the enum's
            // zero value.
            m_HorizontalFit = (ContentSizeFitter.FitMode)Enum.Parse(typeof(ContentSizeFitter.FitMode), attribute.Value.ToString());
            break;
          case "Vertical":
            m_VerticalFit = (ContentSizeFitter.FitMode)Enum.Parse(typeof(ContentSizeFitter.FitMode), attribute.Value.ToString());
            break;
        }
      }
    }

    public override void UpdateElement(Dictionary<string, object> newData)
    {
      // After the base update, whatever values the fields hold are pushed again onto the cached
      // component.
      base.UpdateElement(newData);

      if (m_ContentFitterComponent != null)
      {
        PopulateComponent(m_ContentFitterComponent);
      }
    }

    public override void SetActive(bool active)
    {
      // Needs PopulateComponent to have run first, or the cached component is null.
      m_ContentFitterComponent.gameObject.SetActive(active);
    }

    public override object PopulateComponent(object componentObject)
    {
      m_ContentFitterComponent = (ContentSizeFitter)componentObject;

      m_ContentFitterComponent.horizontalFit = m_HorizontalFit;
      m_ContentFitterComponent.verticalFit = m_VerticalFit;

      return m_ContentFitterComponent;
    }
  }
}
