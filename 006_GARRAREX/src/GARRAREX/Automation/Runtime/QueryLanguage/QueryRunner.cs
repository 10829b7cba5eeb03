using GARRAREX.Automation.Common;

namespace GARRAREX.Automation.Runtime.QueryLanguage
{
  /// <summary>
  /// Runs a built Query over the scene: its filters one after the other from the scene node (whose children are the
  /// root objects), and for an Execute query its expression on each node found.
  /// </summary>
  public static class QueryRunner
  {
    public static RoutingNode[] Select(Query query)
    {
      var nodes = new[] { new RoutingNode() };
      foreach (var filter in query.mNodeFilters)
      {
        nodes = filter.Filter(nodes);
      }
      return nodes;
    }

    public static Value Execute(Query query, RoutingNode node)
    {
      return query.mExecuteExpression.Evaluate(new NodeContext(node));
    }
  }
}
