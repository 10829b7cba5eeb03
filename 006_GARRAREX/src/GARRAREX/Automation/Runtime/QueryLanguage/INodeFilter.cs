/*
 * Query step that maps an array of routing nodes to a filtered array.
 */
namespace GARRAREX.Automation.Runtime.QueryLanguage
{
    public interface INodeFilter
    {
        RoutingNode[] Filter(RoutingNode[] nodes);
    }
}
