/*
 * Holds what Parser.BuildQuery produces: the node filters in path order plus an optional
 * expression. Type is Execute only when that expression is present.
 */
namespace GARRAREX.Automation.Runtime.QueryLanguage
{
  public class Query
  {
    public QueryType Type;

    public INodeFilter[] mNodeFilters;

    public IExpression mExecuteExpression;
  }
}
