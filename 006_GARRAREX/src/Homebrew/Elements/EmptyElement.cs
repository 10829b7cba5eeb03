/*
 * Creates an element backed by EmptyComponent, which carries nothing but an owner reference. The
 * element exists so a GameObject with its own RectTransform can be placed in a layout. No element
 * data is parsed; PopulateComponent only keeps the component so SetActive can toggle its
 * GameObject.
 */
namespace Homebrew.Elements
{
  using Core;
  using GARRAREX.UI.Components;
  using System.Collections.Generic;
  using UnityEngine;
  using UnityEngine.EventSystems;

  /// <summary>Allows hbuild to easily create an object with a custom RectTransform.</summary>
  /// <example>
  /// { "Type": "Empty", "ID": "some_empty_object"}
  /// </example>
  public class EmptyElement : AbstractHomebrewElement
  {
    //Components
    private Component _component;

    public EmptyElement(string elementID, string parentID, string panelRef, Dictionary<string, object> elementData = null) : base(elementID,
        typeof(EmptyComponent), parentID, panelRef, elementData) { }

    protected override void SetupElementData(Dictionary<string, object> elementData) { }

    public override object PopulateComponent(object componentObject)
    {
      // The "as" cast yields null for a non-Component, and SetActive needs this to be non-null.
      _component = componentObject as Component;
      return componentObject;
    }

    public override void SetActive(bool active)
    {
      _component.gameObject.SetActive(active);
    }
  }

  /// <summary>
  /// A bare UI component whose only state is OwnerComponent, meeting IOwnableComponent.
  /// </summary>
  public class EmptyComponent : UIBehaviour, IOwnableComponent
  {
    public Component OwnerComponent { get; set; }
  }
}
