/*
 * Reads a named variable from the context each time it is evaluated.
 */
using GARRAREX.Automation.Common;

namespace GARRAREX.Automation.Runtime.QueryLanguage
{
  public class VariableExpression : IExpression
  {
    private readonly string mVariableIdentifier;

    public VariableExpression(string variableIdentifier)
    {
      mVariableIdentifier = variableIdentifier;
    }

    public Value Evaluate(IContext context)
    {
      // The success flag is ignored, so the result is whatever the context leaves in the out
      // value; NodeContext leaves null for an unknown name.
      context.TryGetVariable(
        mVariableIdentifier,
        out var result
      );

      return result;
    }
  }
}
