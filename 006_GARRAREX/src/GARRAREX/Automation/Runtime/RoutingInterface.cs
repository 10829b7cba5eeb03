using System.Collections.Generic;
using System.Reflection;
using GARRAREX.Automation.Common;
using UnityEngine;

namespace GARRAREX.Automation.Runtime
{
  /// <summary>
  /// The scene as the automation queries see it: a node is a GameObject (or a component's), its
  /// children are its transform's children, named by the object's name with its path from the
  /// first node. Its properties are name, active, tag and layer, and text when one of its
  /// components has a text. The node without a value is the scene: its children are the active
  /// root objects of the loaded scenes (those kept across loads too).
  /// </summary>
  public static class RoutingInterface
  {
    public static IEnumerable<RoutingNode> Children(RoutingNode node)
    {
      if (node.Value == null)
      {
        foreach (Transform root in Object.FindObjectsOfType<Transform>())
        {
          if (root.parent == null)
          {
            yield return new RoutingNode { Name = root.name, Path = root.name, Value = root.gameObject };
          }
        }
        yield break;
      }
      GameObject gameObject = AsGameObject(node.Value);
      if (gameObject == null)
      {
        yield break;
      }
      foreach (Transform child in gameObject.transform)
      {
        yield return new RoutingNode
        {
          Name = child.name,
          Path = string.IsNullOrEmpty(node.Path) ? child.name : node.Path + "/" + child.name,
          Value = child.gameObject
        };
      }
    }

    public static IEnumerable<Property> Properties(object value)
    {
      GameObject gameObject = AsGameObject(value);
      if (gameObject == null)
      {
        yield break;
      }
      yield return new Property("name", gameObject.name);
      yield return new Property("active", gameObject.activeInHierarchy);
      yield return new Property("tag", gameObject.tag);
      yield return new Property("layer", gameObject.layer);

      foreach (Component component in gameObject.GetComponents<Component>())
      {
        PropertyInfo text = component != null ? component.GetType().GetProperty("text", typeof(string)) : null;
        if (text != null && text.CanRead)
        {
          yield return new Property("text", text.GetValue(component));
          yield break;
        }
      }
    }

    private static GameObject AsGameObject(object value)
    {
      switch (value)
      {
        case GameObject gameObject:
          return gameObject;
        case Component component:
          return component != null ? component.gameObject : null;
        default:
          return null;
      }
    }
  }
}
