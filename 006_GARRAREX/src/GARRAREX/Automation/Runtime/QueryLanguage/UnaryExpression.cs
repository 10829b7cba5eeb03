/*
 * Passes an operand's value through, optionally flipping it when it holds a bool.
 */
using GARRAREX.Automation.Common;

namespace GARRAREX.Automation.Runtime.QueryLanguage
{
  public class UnaryExpression : IExpression
  {
    private readonly IExpression mOperand;
    private readonly bool mNegate;

    public UnaryExpression(IExpression operand, bool negate = false)
    {
      mOperand = operand;
      mNegate = negate;
    }

    public Value Evaluate(IContext context)
    {
      var value = mOperand.Evaluate(context);
      // Negation applies only to bool values, and its result is a new Value. A null or non-bool
      // value is returned unchanged even when mNegate is set.
      if (mNegate && value != null && value.TryGetValue<bool>(out var b))
      {
        var negated = new Value();
        negated.SetValue(!b);
        return negated;
      }

      return value;
    }
  }
}
