/*
 * Accepts every child, so the query moves one level down and keeps all the children.
 */
namespace GARRAREX.Automation.Runtime.QueryLanguage
{
  public class WildcardMatchFilter : SimpleMatchFilter
  {
    protected override bool Match(RoutingNode node)
    {
      return true;
    }
  }
}
