/*
 * Keeps the children whose properties satisfy a bracketed expression, evaluating it against a
 * fresh NodeContext for each child.
 */
namespace GARRAREX.Automation.Runtime.QueryLanguage
{
  public class PropertyExpressionFilter : SimpleMatchFilter
  {
    private readonly IExpression mExpression;

    public PropertyExpressionFilter(IExpression expression)
    {
      mExpression = expression;
    }

    protected override bool Match(RoutingNode node)
    {
      var context = new NodeContext(node);
      
      var result = mExpression?.Evaluate(context);
      
      // A null expression, a null result or a non-bool result all leave this false, so the child
      // is dropped.
      bool matchValue = false;
      result?.TryGetValue(out matchValue);

      return matchValue;
    }
  }
}
