/*
 * Collects every descendant of the given nodes, but not the given nodes themselves.
 */
using System.Collections.Generic;

namespace GARRAREX.Automation.Runtime.QueryLanguage
{
  public class RecursiveWildcardMatchFilter : INodeFilter
  {
    public RoutingNode[] Filter(RoutingNode[] nodes)
    {
      var resultNodes = new List<RoutingNode>();
      var stack = new Stack<RoutingNode>(nodes);

      // Children are added when their parent is popped. For a root with children A and B, where A
      // has child A1, the result is A, B, A1.
      while (stack.Count > 0)
      {
        var node = stack.Pop();
        foreach (var child in RoutingInterface.Children(node))
        {
          stack.Push(child);
          resultNodes.Add(child);
        }
      }

      return resultNodes.ToArray();
    }
  }
}
