/*
 * Wraps a constant Value; each evaluation ignores the context and returns the same stored
 * instance.
 */
using GARRAREX.Automation.Common;

namespace GARRAREX.Automation.Runtime.QueryLanguage
{
  public class LiteralExpression : IExpression
  {
    private readonly Value mValue;

    public LiteralExpression(Value value)
    {
      mValue = value;
    }

    public Value Evaluate(IContext context)
    {
      return mValue;
    }
  }
}
