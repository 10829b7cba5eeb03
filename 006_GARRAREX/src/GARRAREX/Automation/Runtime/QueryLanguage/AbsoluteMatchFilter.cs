using System;

namespace GARRAREX.Automation.Runtime.QueryLanguage
{
  /// <summary>
  /// This filter is a special filter that only allows children with a specified
  /// name to pass through.
  /// </summary>
  public class AbsoluteMatchFilter : SimpleMatchFilter
  {
    private readonly string mMatchName;

    public AbsoluteMatchFilter(string matchName)
    {
      mMatchName = matchName;
    }

    /// <summary>
    /// The comparison ignores case, so "Button" matches a child named "button".
    /// </summary>
    protected override bool Match(RoutingNode node)
    {
      return String.Compare(node.Name, mMatchName, true) == 0;
    }
  }
}
