/*
 * Steps one level down the routing tree: for each input node in order, its children are kept when
 * the subclass's Match accepts them. An empty input gives an empty array.
 */
using System.Collections.Generic;

namespace GARRAREX.Automation.Runtime.QueryLanguage
{
  public abstract class SimpleMatchFilter : INodeFilter
  {
    protected abstract bool Match(RoutingNode node);

    public RoutingNode[] Filter(RoutingNode[] nodes)
    {
      var arr = new List<RoutingNode>();
      for (int i = 0; i < nodes.Length; i++)
      {
        foreach (var child in RoutingInterface.Children(nodes[i]))
        {
          if (Match(child))
          {
            arr.Add(child);
          }
        }
      }

      return arr.ToArray();
    }
  }
}
