/*
 * Gives an expression the variables and functions it may use while testing one routing node. The
 * properties that RoutingInterface reports for the node become variables keyed by name, alongside
 * a fixed table of built-in functions.
 */
using System;
using System.Collections.Generic;
using GARRAREX.Automation.Common;

namespace GARRAREX.Automation.Runtime.QueryLanguage
{
  public sealed class NodeContext : IContext
  {
    private readonly Dictionary<string, Property> mVariableMap;
    private readonly Dictionary<string, Func<Value[], Value>> mFunctionMap;

    public NodeContext(RoutingNode routingNode)
    {
      mVariableMap = new Dictionary<string, Property>(8);
      // Function names are matched with the default ordinal, case-sensitive comparer, so
      // "Contains" is not found.
      mFunctionMap = new Dictionary<string, Func<Value[], Value>>()
      {
        { "contains", BuiltInContextFunctionSet.Contains },
        { "startsWith", BuiltInContextFunctionSet.StartsWith }
      };

      foreach (var property in RoutingInterface.Properties(routingNode.Value))
      {
        // Add throws ArgumentException if two properties share a name.
        mVariableMap.Add(property.Name, property);
      }
    }

    public bool TryGetFunction(string name, out Func<Value[], Value> function)
    {
      if (mFunctionMap.TryGetValue(name, out var func))
      {
        function = func;
        return true;
      }

      function = null;
      return false;
    }

    public bool TryGetVariable(string name, out Value value)
    {
      if (mVariableMap.TryGetValue(name, out var prop))
      {
        value = prop;
        return true;
      }

      // A missing name leaves the out value null, and VariableExpression returns that null as its
      // result.
      value = null;
      return false;
    }
  }
}
